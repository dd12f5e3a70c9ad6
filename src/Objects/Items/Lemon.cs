/*
 * A fruit item that adds itself to the level's lemon count, counts its own hits when eaten, and on
 * eating grows and fades evenly instead of squashing. Its normal and bonus rewards pay more than
 * the base item's.
 */
using CocosSharp;
using Obnelio.ToadsWorld.Objects.Frog;

namespace Obnelio.ToadsWorld.Objects.Items
{
    public class Lemon : Item
    {
        public Lemon(CCPoint position, string filename, World world, Frog.Frog frog) : base(position, filename, world, frog)
        {
            Sprite = new CCSprite(filename);
            AddChild(Sprite);

            // Counted before InitItem, and Sprite is set first because InitItem sizes the body
            // from it.
            SceneManager.Current.GetScore().GetAchievementState().levelNumberOfLemons +=1;
            InitItem();

            Schedule(Tick);
        }

        public override void Tick(float dt)
        {
            base.Tick(dt);
        }

        public override void Eaten()
        {
            SceneManager.Current.GetScore().GetAchievementState().IncrementHitNumberOfLemons();
            base.Eaten();
        }

        public override void SpriteScaleEffect(float dt)
        {
            // Grows from 1 to 3 times its size while fading from opaque to clear. Unlike the base
            // effect it adds no extra time, so it lasts the full 0.5 s.
            Sprite.ScaleX = 1 + (4 * CurrentFadeOutTime);
            Sprite.ScaleY = 1 + (4 * CurrentFadeOutTime);
            Sprite.Opacity = (byte)(((TotalFadeOutTime - CurrentFadeOutTime) / TotalFadeOutTime) * 255);
        }

        public override void IncreaseScoreAndEnergyNormal()
        {
            // Normal and bonus both give 100 points and 0.1 energy; only the sound differs.
            CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_vegetables.wav", false);
            SceneManager.Current.GetScore().AddScore(100);
            SceneManager.Current.GetScore().AddEnergy(0.1f);
        }

        public override void IncreaseScoreAndEnergyBonus()
        {
            CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_food_bonus.wav", false);
            SceneManager.Current.GetScore().AddScore(100);
            SceneManager.Current.GetScore().AddEnergy(0.1f);
        }
    }
}
