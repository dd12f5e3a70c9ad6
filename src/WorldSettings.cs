namespace Obnelio.ToadsWorld
{
    public static class WorldSettings
    {
        /// <summary>
        /// Pixels per physics unit, the same ratio as World.PTM_RATIO.
        /// </summary>
        public const float UnitScale = World.PTM_RATIO;
    }
}
