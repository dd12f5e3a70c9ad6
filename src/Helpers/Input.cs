/*
 * Declares six input commands: none, next, previous, their sub-level counterparts, and select.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Obnelio.ToadsWorld.Helpers
{
    public enum Input
    {
        /// <summary>
        /// Zero, so an unset Input reads as None.
        /// </summary>
        None,
        NextInput,
        PreviousInput,
        NextSubInput,
        PreviousSubInput,
        Select
    }
}
