/*
 * Animated sprite that, on Play, launches the extras listed in the played animation's
 * MinerSpriteSheetAnimation data. These are follower sprite animations and particle effects, added
 * to the scene root and tracking this node, plus a sound that can be panned by the node's
 * horizontal screen position. It also tracks completion: the sprite's own AnimationCompleted sets
 * a flag, and each follower animation's completion raises a counter. Both paths call
 * CheckForCompletedAnimations, which raises AllDependentAnimationsCompleted and resets that state.
 * While the node is not in a scene, Play does only the base work. Release removes and releases
 * every follower still listed.
 */
using System.Collections.Generic;
using Arkadium.GameEngine.Scenes.Nodes;
using Arkadium.GameEngine.View;
using System.Linq;
using Arkadium.GameEngine.Scenes.Partitioning;
using Arkadium.GameEngine.Rendering;
using Arkadium.GameEngine.Core;
using Arkadium.GameEngine.Maths;
using System;
using MinerCoreModul.theme;
using Arkadium.GameEngine.Sounds;

using System.Threading.Tasks;
using MinerCoreModul.Common;

namespace MinerCoreModul
{
    public class MinerAnimatedSpriteNode : AnimatedSpriteNode
    {
        /// <summary>
        /// Created when the first follower is added and shrunk as each follower finishes. Release
        /// removes any that remain and sets the list back to null.
        /// </summary>
        private List<FollowedAnimatedSpriteNode> DependentAnimationsNodes;
        private List<FollowedParticleEffectNode> DependentParticlesNodes;
        private int CompletedDependentAnimationsCount = 0;
        private bool MainAnimationCompleted = false;
        public event EventHandler<EventArgs> AllDependentAnimationsCompleted;
        /// <summary>
        /// Copying the delegate to a local keeps the null check and the call on the same handler
        /// list.
        /// </summary>
        public void OnAllDependentAnimationsCompleted(EventArgs e)
        {
            var handler = AllDependentAnimationsCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public MinerAnimatedSpriteNode(ISpriteAnimationData animationData, string textureId, int frameWidth, int frameHeight) : base(animationData, textureId, frameWidth, frameHeight)
        {
            this.AnimationCompleted += this.SpriteNodeAnimationCompleted;
        }

        public MinerAnimatedSpriteNode(ISpriteAnimationData animationData, string textureResPath, string textureAtlasResPath, string timelineDataResPath) : base(animationData, textureResPath, textureAtlasResPath, timelineDataResPath)
        {
            this.AnimationCompleted += this.SpriteNodeAnimationCompleted;
        }

        /// <summary>
        /// Linear search of AnimationData.Animations by name. Returns null if nothing matches
        /// CurrentAnimation, or if the first match is not a MinerSpriteSheetAnimation.
        /// </summary>
        public MinerSpriteSheetAnimation CurrentAnimData
        {
            get
            {
                List<SpriteSheetAnimation> animations = AnimationData.Animations;
                foreach (var animation in animations)
                {
                    if (animation.Name == this.CurrentAnimation)
                    {
                        return animation as MinerSpriteSheetAnimation;
                    }
                }
                return null;
            }
        }

        public MinerSpriteSheetAnimation GetAnimDataByName(string animation)
        {
            List< SpriteSheetAnimation> animations = AnimationData.Animations;
            // Same lookup for any name. The first entry with that name is taken and cast with as,
            // so both a missing name and a plain SpriteSheetAnimation give null.
            MinerSpriteSheetAnimation minerSpriteSheet = animations.Where((d) => d.Name == animation).Select((d) => d as MinerSpriteSheetAnimation).FirstOrDefault<MinerSpriteSheetAnimation>();
            return minerSpriteSheet;
        }

        private void SpriteNodeAnimationCompleted(object sender, EventArgs e)
        {
            this.MainAnimationCompleted = true;
            this.CheckForCompletedAnimations();
        }

        private void CheckForCompletedAnimations()
        {
            MinerSpriteSheetAnimation curentAnimData = CurrentAnimData;
            // Fires once the main animation has completed and the count of finished linked ones
            // reaches their number; it is checked both from the sprite's own completion and after
            // each linked one ends.
            if (curentAnimData != null && this.MainAnimationCompleted && (curentAnimData.DependentAnimations.Count == 0 || curentAnimData.DependentAnimations.Count == this.CompletedDependentAnimationsCount))
            {
                this.CompletedDependentAnimationsCount = 0;
                this.MainAnimationCompleted = false;
                // The event args carry the name of the animation that is current at the moment the
                // event fires.
                this.OnAllDependentAnimationsCompleted(new AnimationiCompleteEventArgs()
                {
                    CompletedAnimation = CurrentAnimation
                });
            }
        }

        /// <summary>
        /// Declared with new, so calls made through an AnimatedSpriteNode reference run only the
        /// base Play and start none of the extras. The Scene check comes after base.Play because
        /// the followers are added to Scene.Root.
        /// </summary>
        public new void Play(string animationName)
        {
            base.Play(animationName);
            if (Scene == null) return;
            MinerSpriteSheetAnimation currentAnimData = this.CurrentAnimData;
            if (currentAnimData != null)
            {

                if (currentAnimData.ParticeData.Count > 0)
                {
                    this.CreateParticles(currentAnimData);
                }
                if (currentAnimData.DependentAnimations.Count > 0)
                {
                    this.CreateDependentAnimations(currentAnimData);
                }
                // Sound defaults to string.Empty in MinerSpriteSheetAnimation, and this check
                // treats that value as no sound.
                if (currentAnimData.Sound != String.Empty)
                {
                    ISound sound = EngineManagers.Sounds.GetSound(currentAnimData.Sound);
                    if (currentAnimData.UsePan)
                    {
                        Vector3 globalPosition = Parent.ToGlobal(Position);
                        // Pan maps X linearly onto the range -1 to 1. On a display 800 wide, X 200
                        // gives 2*0.25-1 = -0.5 and X 400 gives 0. A panned sound is skipped
                        // entirely when the node is at or beyond either screen edge.
                        if (globalPosition.X > 0 && globalPosition.X < EngineManagers.Display.Width)
                        {
                            float panX = (((2.0f) * (globalPosition.X / EngineManagers.Display.Width)) - 1);
                            sound.Pan = panX;
                            // A sound that is already playing starts again only if it allows
                            // several instances.
                            if (sound.MultiInstancePlay || ((Arkadium.GameEngine.Sounds.Sound)sound).State != SoundState.Playing)
                            {
                                sound.Play();
                            }
                        }
                    }
                    else
                    {
                        if (sound.MultiInstancePlay || ((Arkadium.GameEngine.Sounds.Sound)sound).State != SoundState.Playing)
                        {
                            sound.Play();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Followers are built from the last listed entry to the first, each from the theme's
        /// cached animation object. They are added to the scene root rather than under this node,
        /// so SetParams is what keeps them on it. When one completes, it is taken off the list,
        /// released and detached, then counted, and the completion check runs.
        /// </summary>
        private void CreateDependentAnimations(MinerSpriteSheetAnimation currentAnimData)
        {
            int counter = currentAnimData.DependentAnimations.Count;
            while (--counter > -1)
            {
                DependentAnimationData dependentAnim = currentAnimData.DependentAnimations[counter];
                AnimationObjectDesc anim = ThemesUtils.CachedTheme.AnimationObjects[dependentAnim.AnimationName];
                SpriteAnimationData dependetAnimData = new SpriteAnimationData(1, anim.SheetList);
                string packId = ThemesUtils.CachedTheme.GetPackId(dependentAnim.AnimationName);

                FollowedAnimatedSpriteNode animationNode = new FollowedAnimatedSpriteNode(dependetAnimData, packId, anim.SheetFrameWidth, anim.SheetFrameHeight);
                animationNode.TextureAlphaEnabled = true;
                animationNode.Renderer.DepthBufferMode = DepthBufferUsage.DepthBufferUsageOFF;
                Scene.Root.AddChild(animationNode);
                // The offset comes from the entry's CenterX and CenterY, and the follower scales
                // it by its own scale in its UpdatePosition.
                animationNode.SetParams(this, dependentAnim.Scale, new Vector2(dependentAnim.CenterX, dependentAnim.CenterY));
                if (DependentAnimationsNodes == null)
                {
                    DependentAnimationsNodes = new List<FollowedAnimatedSpriteNode>();
                }
                DependentAnimationsNodes.Add(animationNode);
                animationNode.AnimationCompleted += (object sender, EventArgs args) =>
                {
                    DependentAnimationsNodes.Remove(animationNode);
                    animationNode.Release();
                    animationNode.Parent.RemoveChild(animationNode);
                    this.CompletedDependentAnimationsCount++;
                    this.CheckForCompletedAnimations();
                };
                animationNode.Play(0);
            }
        }

        /// <summary>
        /// Each listed particle effect is created, attached to the scene root on layer 2 and set to
        /// follow this node. It is released and dropped from the list when it completes. After
        /// StartDelay milliseconds it is triggered TriggerCount times, so a count of 0 creates the
        /// effect but never triggers it.
        /// </summary>
        private void CreateParticles(MinerSpriteSheetAnimation animData)
        {
            int counter = animData.ParticeData.Count;
            while (--counter > -1)
            {
                ParticleAnimationData particleData = animData.ParticeData[counter];
                FollowedParticleEffectNode particleEffect = new FollowedParticleEffectNode("mjd:" + particleData.ParticleEffectName);
                particleEffect.SetParams(this, particleData.Scale, new Vector2(particleData.CenterX, particleData.CenterY));
                Scene.Root.AddChild(particleEffect);
                particleEffect.Layer = 2;
                if (DependentParticlesNodes == null) {
                    DependentParticlesNodes = new List<FollowedParticleEffectNode>();
                }
                DependentParticlesNodes.Add(particleEffect);
                particleEffect.Completed += (object sender, EventArgs args) =>
                {
                    DependentParticlesNodes.Remove(particleEffect);
                    particleEffect.Release();
                };
                System.Runtime.CompilerServices.TaskAwaiter awaiter = Task.Delay(particleData.StartDelay).GetAwaiter();
                awaiter.OnCompleted(() =>
                {
                    // Example: a TriggerCount of 3 runs the loop with count 2, 1 and 0, calling
                    // Trigger three times.
                    int count = particleData.TriggerCount;
                    while (--count > -1)
                    {
                        particleEffect.Trigger();
                    }
                });
            }
        }

        /// <summary>
        /// Walks both lists from the end, so RemoveAt leaves the indices still to visit unchanged.
        /// Followers are detached here before their Release, while particle effects detach
        /// themselves in their own Release. Afterwards this node no longer listens to its own
        /// AnimationCompleted.
        /// </summary>
        public virtual void Release()
        {
            if (DependentAnimationsNodes != null)
            {
                int counter = DependentAnimationsNodes.Count;
                while (--counter > -1)
                {
                    FollowedAnimatedSpriteNode dependentAnim = DependentAnimationsNodes[counter];
                    dependentAnim.Parent.RemoveChild(dependentAnim);
                    dependentAnim.Release();
                    DependentAnimationsNodes.RemoveAt(counter);
                }
                DependentAnimationsNodes = null;
            }
            if (DependentParticlesNodes != null)
            {
                int counter = DependentParticlesNodes.Count;
                while (--counter > -1)
                {
                    FollowedParticleEffectNode dependentPartic = DependentParticlesNodes[counter];
                    dependentPartic.Release();
                    DependentParticlesNodes.RemoveAt(counter);
                }
                DependentParticlesNodes = null;
            }
            CompletedDependentAnimationsCount = 0;
            this.AnimationCompleted -= this.SpriteNodeAnimationCompleted;
        }
    }
}
