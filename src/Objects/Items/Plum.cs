/*
 * A fruit item that adds itself to the level's plum count, counts its own hits when eaten, and on
 * eating grows and fades evenly instead of squashing. Its normal and bonus rewards give more
 * energy than the lemon's.
 */
using Box2D.Collision.Shapes;
using Box2D.Common;
using Box2D.Dynamics;
using CocosSharp;
using Obnelio.ToadsWorld.Objects.Frog;

namespace Obnelio.ToadsWorld.Objects.Items
{
    public class Plum : Item
    {
        public Plum(CCPoint position, string filename, World world, Frog.Frog frog) : base(position, filename, world, frog)
        {
            Sprite = new CCSprite(filename);
            AddChild(Sprite);

            // Counted before InitItem, and Sprite is set first because InitItem sizes the body
            // from it.
            SceneManager.Current.GetScore().GetAchievementState().levelNumberOfPlums += 1;
            InitItem();

            Schedule(Tick);
        }

        public override void Tick(float dt)
        {
            base.Tick(dt);
        }

        public override void Eaten()
        {
            SceneManager.Current.GetScore().GetAchievementState().IncrementHitNumberOfPlums();
            base.Eaten();
        }

        public override void SpriteScaleEffect(float dt)
        {
            // Grows to 3 times its size while fading out over the full 0.5 s, since no extra time
            // is added here.
            Sprite.ScaleX = 1 + (4 * CurrentFadeOutTime);
            Sprite.ScaleY = 1 + (4 * CurrentFadeOutTime);
            Sprite.Opacity = (byte)(((TotalFadeOutTime - CurrentFadeOutTime) / TotalFadeOutTime) * 255);
        }

        public override void IncreaseScoreAndEnergyNormal()
        {
            CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_vegetables.wav", false);
            SceneManager.Current.GetScore().AddScore(100);
            // Normal and bonus both give 100 points and 0.2 energy; only the sound differs.
            SceneManager.Current.GetScore().AddEnergy(0.2f);
        }

        public override void IncreaseScoreAndEnergyBonus()
        {
            CCAudioEngine.SharedEngine.PlayEffect("Sounds/sound_food_bonus.wav", false);
            SceneManager.Current.GetScore().AddScore(100);
            SceneManager.Current.GetScore().AddEnergy(0.2f);
        }
    }
}
