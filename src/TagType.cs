using Obnelio.ToadsWorld.Objects.Items;

namespace Obnelio.ToadsWorld
{
    /// <summary>
    /// Node tags that GameScene matches on physics bodies; each is the tag the node class sets.
    /// </summary>
    public enum TagType
    {
        TAG_PLAYER = Objects.Frog.Frog.FROG_TAG,
        TAG_OBJECT_ITEM = Item.ITEM_TAG,
        TAG_OBJECT_GROUND = SolidGround.SOLID_GROUND_TAG,
        TAG_OBJECT_POND = Pond.POND_TAG
    }
}
