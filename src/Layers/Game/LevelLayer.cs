/*
 * Builds the static Box2D collision for a level from its tile map and shows only the marker
 * sprites near the player. A thin barrier runs under the whole level. Each Pond or Ocean object in
 * the "Objects" group cuts a gap into the ground, filled by a U-shaped pond body, and solid ground
 * strips are laid between the gaps. All ground bodies share one SolidGround instance as userData,
 * and all pond bodies share one Pond instance. Tick runs now and every 0.2 s.
 */
using Box2D.Collision.Shapes;
using Box2D.Common;
using Box2D.Dynamics;
using CocosSharp;
using Obnelio.ToadsWorld.Objects.Items;

namespace Obnelio.ToadsWorld.Layers.Game
{
    public class LevelLayer : CCLayer
    {
        private World _world;
        private Pond _pond;
        private SolidGround _solidGround;

        #region Constructors

        public LevelLayer(CCTileMap map, World world)
        {
            _world = world;
            _pond = new Pond();
            _solidGround = new SolidGround();
            var objects = map.ObjectGroupNamed("Objects");
            var filenameSprites = objects.Properties["FilenameSprites"];

            // Barrier beneath the whole level
            var bdef = new b2BodyDef
            {
                type = b2BodyType.b2_staticBody,
                position = new b2Vec2(0f, 0f),
                userData = this
            };

            // The barrier spans x from 0 to the level width one tile short plus 20 pixels. It lies
            // between -0.625 and -0.8333333 world units in y, below the ground bodies, whose
            // bottom is -0.41666666.
            int width = SceneManager.Current.GetLevelWidthInPixelsOneTileSmaller() + 20;
            var shape = new b2PolygonShape();
            var vectors = new b2Vec2[]
            {
                new b2Vec2(0f, -0.625f),
                new b2Vec2(0f, -0.8333333f),
                new b2Vec2(width / World.PTM_RATIO, -0.8333333f),
                new b2Vec2(width / World.PTM_RATIO, -0.625f)
            };
            shape.Set(vectors, 4);

            var fdef = new b2FixtureDef
            {
                shape = shape,
                friction = 0.8f
            };
            _world.b2World().CreateBody(bdef).CreateFixture(fdef);

            // Create layout structures
            int groundEdgeX = 0;
            var spriteInfo = CCContentManager.SharedContentManager.Load<PlistDocument>("Data/sprite_info.plist")
                .Root.AsDictionary;

            // groundEdgeX is where the next ground strip starts: 0 at first, then the right edge
            // of the latest pond or ocean. Water objects must come in increasing x, or a strip's
            // width turns negative.
            foreach (var item in objects.Objects)
            {
                int elementX = int.Parse(item["x"]);
                int elementY = 512 + int.Parse(item["y"]);
                int gid = int.Parse(item["gid"]);
                string spriteName = string.Format(filenameSprites, gid);
                string type = spriteInfo[spriteName].AsString;

                // Every object gets an invisible sprite at its map point; Tick later shows it only
                // near the player.
                var child = new CCSprite(spriteName)
                {
                    Position = new CCPoint(elementX, elementY),
                    Visible = false
                };

                AddChild(child, 0);

                switch (type)
                {
                    case "Pond":
                        int pondWidth = 252;
                        // Example: a pond at x 600 with groundEdgeX 0 lays ground of width 600 -
                        // 126 - 0 = 474, then a pond body from 474 to 726, and moves groundEdgeX
                        // to 726.
                        AddGround(_world.b2World(), groundEdgeX, elementX - pondWidth / 2 - groundEdgeX, 20);
                        AddPond(_world.b2World(), elementX - pondWidth / 2, pondWidth, 20, 35, 16);
                        groundEdgeX = elementX + pondWidth / 2;
                        break;
                    case "Ocean":
                        int oceanWidth = 162;
                        AddGround(_world.b2World(), groundEdgeX, elementX - oceanWidth / 2 - groundEdgeX, 20);
                        AddPond(_world.b2World(), elementX - oceanWidth / 2, oceanWidth, 20, 35, 28);
                        groundEdgeX = elementX + oceanWidth / 2;
                        break;
                }
            }

            // Closes the level with ground from the last water edge to the full level width.
            AddGround(_world.b2World(), groundEdgeX, SceneManager.Current.GetLevelWidthInPixels() - groundEdgeX, 20);

            // Tick is called once directly so visibility is set before the first 0.2 s interval
            // passes.
            Schedule(Tick, 0.2f);
            Tick(0);
        }

        #endregion

        #region Functionality

        public void Tick(float dt)
        {
            float playerPosition = _world.GetPlayerBodyPositionX();
            CCSizeI screenSize = SceneManager.Current.GameView.DesignResolution;
            // A sprite stays visible within twice the design width, in world units, on either side
            // of the player's x. An x exactly on the edge is hidden.
            float visibleScreenWidth = screenSize.Width / World.PTM_RATIO * 2;

            foreach (var element in Children)
            {
                if (element is CCSprite)
                {
                    element.Visible = (element.Position.X / World.PTM_RATIO < playerPosition + visibleScreenWidth &&
                        element.Position.X / World.PTM_RATIO > playerPosition - visibleScreenWidth);
                }
            }
        }

        /// <summary>
        /// Adds one rectangle from x to x + width pixels, with its bottom at -0.41666666 world
        /// units and its top at height pixels. Its friction is 1, against the barrier's 0.8.
        /// </summary>
        public void AddGround(b2World world, int x, int width, int height)
        {
            var bdef = new b2BodyDef
            {
                type = b2BodyType.b2_staticBody,
                position = new b2Vec2(0f, 0f)
            };

            var shape = new b2PolygonShape();
            var fdef = new b2FixtureDef
            {
                shape = shape,
                friction = 1f
            };

            bdef.userData = _solidGround;
            b2Body groundBody = world.CreateBody(bdef);
            shape.Set(new b2Vec2[] { new b2Vec2(x / World.PTM_RATIO, -0.41666666f), new b2Vec2((x + width) / World.PTM_RATIO,
                 -0.41666666f), new b2Vec2((x + width) / World.PTM_RATIO, height / World.PTM_RATIO), new b2Vec2(x / World.PTM_RATIO, height / World.PTM_RATIO) }, 4);
            groundBody.CreateFixture(fdef);
        }

        /// <summary>
        /// Builds a pond as three quads on one body: a left wall border pixels wide, a floor block
        /// under the basin, and a right wall. The basin floor sits depth below the top, so height
        /// 20 and depth 35 put it at -15 pixels.
        /// </summary>
        public void AddPond(b2World world, int x, int width, int height, int depth, int border)
        {
            var bdef = new b2BodyDef
            {
                type = b2BodyType.b2_staticBody,
                position = new b2Vec2(0f, 0f)
            };

            var shape = new b2PolygonShape();
            var fdef = new b2FixtureDef
            {
                shape = shape,
                friction = 1f
            };

            bdef.userData = _pond;
            b2Body pondBody = world.CreateBody(bdef);

            var b1 = new b2Vec2(x / World.PTM_RATIO, height / World.PTM_RATIO);
            var b2 = new b2Vec2(x / World.PTM_RATIO, -0.41666666f);
            var b3 = new b2Vec2((x + width) / World.PTM_RATIO, -0.41666666f);
            var b4 = new b2Vec2((x + width) / World.PTM_RATIO, height / World.PTM_RATIO);

            var f1 = new b2Vec2((x + width - border) / World.PTM_RATIO, (height - depth) / World.PTM_RATIO);
            var f2 = new b2Vec2((x + border) / World.PTM_RATIO, (height - depth) / World.PTM_RATIO);
            var f3 = new b2Vec2((x + border) / World.PTM_RATIO, -0.41666666f);
            var f4 = new b2Vec2((x + width - border) / World.PTM_RATIO, -0.41666666f);

            // Box2D copies the shape into each fixture, so one shape object is reused by setting
            // new vertices before each CreateFixture.
            shape.Set(new b2Vec2[] { b1, b2, f3, f2 }, 4);
            pondBody.CreateFixture(fdef);
            shape.Set(new b2Vec2[] { f2, f3, f4, f1 }, 4);
            pondBody.CreateFixture(fdef);
            shape.Set(new b2Vec2[] { f1, f4, b3, b4 }, 4);
            pondBody.CreateFixture(fdef);
        }

        #endregion
    }
}
