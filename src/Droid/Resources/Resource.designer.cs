namespace Obnelio.ToadsWorld.Droid
{
    /// <summary>
    /// Resource ids, as the Android build generates them from Resources/.
    /// </summary>
    public partial class Resource
    {
        public partial class Id
        {
            public const int GameView = 0x7f080000;
        }

        public partial class Layout
        {
            public const int Main = 0x7f0b0000;
        }
    }
}
