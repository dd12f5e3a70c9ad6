/*
 * Plain data holder with two string properties and no behaviour.
 */
namespace Obnelio.ToadsWorld.Helpers
{
    public class CCKeyboardEvent
    {
        public string PrintChar { get; set; }
        public string SpecialChar { get; set; }
    }
}
