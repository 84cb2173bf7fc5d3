/*
 * Plays theme animations on a scene whose board node sits at (100,50) and checks the linked
 * animations, particles and sounds they start. xUnit builds a new instance for each test, so each
 * test loads the classic theme, sets the display width to 1000 and gets a fresh scene. Linked
 * nodes are added to the scene root and follow their source. They leave the root when they finish
 * or are released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Arkadium.GameEngine.Core;
using Arkadium.GameEngine.Scenes.Nodes;
using Arkadium.GameEngine.Sounds;
using MinerCoreModul.theme;
using Xunit;

namespace MinerCoreModul.Tests
{
    public class SpriteNodeTests
    {
        private readonly Scene scene = new Scene();
        private readonly SceneNode board = new SceneNode { X = 100, Y = 50 };

        public SpriteNodeTests()
        {
            new ThemeSets().LoadThemeXml("Themes/classicTheme.xml");
            EngineManagers.Display.Width = 1000;
            scene.Root.AddChild(board);
        }

        private MinerAnimatedSpriteNode AddExplosion()
        {
            var anim = ThemesUtils.CachedTheme.AnimationObjects[MinerThemes.BOMB_EXPLODE_MAIN];
            // At board-local (650,20) the node sits at world (750,70) with a scale of 2.
            var node = new MinerAnimatedSpriteNode(new SpriteAnimationData(1, anim.SheetList), ThemesUtils.CachedTheme.GetPackId(anim.Id), anim.SheetFrameWidth, anim.SheetFrameHeight) { X = 650, Y = 20, ScaleX = 2, ScaleY = 2 };
            board.AddChild(node);
            return node;
        }

        /// <summary>
        /// Draws frames until the condition holds, waiting for the particles' delay on the way.
        /// </summary>
        private void DrawUntil(Func<bool> done)
        {
            // Draws at most 1000 frames with 5 ms sleeps, so a condition that never holds fails
            // the assert after about 5 seconds.
            for (int frame = 0; frame < 1000 && !done(); frame++)
            {
                scene.Draw(new GameTime());
                Thread.Sleep(5);
            }
            Assert.True(done());
        }

        [Fact]
        public void Play_StartsTheLinkedAnimationParticlesAndSound()
        {
            var node = AddExplosion();
            var completed = 0;
            node.AllDependentAnimationsCompleted += (s, e) => completed++;

            node.Play("explode");

            var linked = scene.Root.Children.OfType<FollowedAnimatedSpriteNode>().Single();
            var particles = scene.Root.Children.OfType<FollowedParticleEffectNode>().Single();
            var sound = (Sound)EngineManagers.Sounds.GetSound(MinerThemes.SOUND_LOSE_MINE_EXPLOSION);
            Assert.Equal(SoundState.Playing, sound.State);
            // 750 on a display 1000 wide is halfway from the centre to the right edge, which
            // matches the pan of 0.5.
            Assert.Equal(0.5f, sound.Pan, 3);
            // The particles sit 1 unit off the centre by default, times the node's scale.
            Assert.Equal(752, particles.X);

            scene.Draw(new GameTime());
            // The linked node follows the explosion's world position, with its vertical offset
            // scaled by its own scale of 3.
            Assert.Equal(750, linked.X);
            Assert.Equal(70 - 10 * 3, linked.Y);
            Assert.Equal(3, linked.ScaleX);

            // When everything is done, the linked node and the particles have left the root, which
            // holds only the board again.
            DrawUntil(() => completed > 0 && particles.Parent == null);
            Assert.Null(linked.Parent);
            Assert.Equal(1, completed);
            Assert.Single(scene.Root.Children);
        }

        [Fact]
        public void AllDependentAnimationsCompleted_WaitsForALongerMainAnimation()
        {
            var explode = ThemesUtils.CachedTheme.AnimationObjects[MinerThemes.BOMB_EXPLODE_MAIN].SheetList[0];
            // A main sheet of frames 0 to 9, sharing the theme's linked animations, outlasts them.
            var longer = new MinerSpriteSheetAnimation("explode", 0, 9, false) { DependentAnimations = explode.DependentAnimations };
            var node = new MinerAnimatedSpriteNode(new SpriteAnimationData(1, new[] { longer }), "explode", 128, 128);
            board.AddChild(node);
            var frames = new List<int>();
            node.AllDependentAnimationsCompleted += (s, e) => frames.Add(node.CurrentFrame);

            node.Play("explode");
            DrawUntil(() => frames.Count > 0);
            for (int frame = 0; frame < 5; frame++)
                scene.Draw(new GameTime());

            // The event fires once, at frame 10, and the five later draws do not raise it again.
            Assert.Equal(new[] { 10 }, frames);
        }

        [Fact]
        public void Release_TakesTheLinkedNodesAway()
        {
            var node = AddExplosion();
            node.Play("explode");
            // Play adds the linked node and the particles next to the board.
            Assert.Equal(3, scene.Root.Children.Count);

            node.Release();

            Assert.Single(scene.Root.Children);
        }

        [Fact]
        public void LoopingParticles_TriggerAgainUntilTheFollowedNodeLeaves()
        {
            // At board-local 10, the followed node is at world X 110.
            var followed = new SceneNode { X = 10 };
            board.AddChild(followed);
            var particles = new FollowedParticleEffectNode("mjd:sparks") { IsLoop = true };
            var runs = 0;
            particles.Completed += (s, e) => runs++;
            particles.SetParams(followed, 1);
            scene.Root.AddChild(particles);

            // Looping particles run again after each completion, here until they have completed
            // three times.
            DrawUntil(() => runs == 3);
            board.RemoveChild(followed);
            scene.Draw(new GameTime());

            // After the followed node leaves, the particles keep its last position and remove
            // themselves on the next draw.
            Assert.Equal(110, particles.X);
            Assert.Null(particles.Parent);
        }
    }
}
