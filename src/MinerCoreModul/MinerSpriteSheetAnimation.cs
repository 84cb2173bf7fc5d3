/*
 * Sprite sheet animation entry extended with display, timing, sound and attachment settings that
 * MinerAnimatedSpriteNode reads. Every constructor runs Default after the base constructor. As a
 * result the particle and follower lists start empty rather than null, Sound starts empty and
 * StopFrame points at the last frame. ToXml writes a subset of these settings as a single Sheet
 * element.
 */
using System.Collections.Generic;
using Arkadium.GameEngine.Scenes.Nodes;
using Arkadium.GameEngine.Maths;
using MinerCoreModul.engine.Utils;

namespace MinerCoreModul
{
    public class MinerSpriteSheetAnimation : SpriteSheetAnimation
    {
        public MinerSpriteSheetAnimation(string name, int frame) : base(name, frame)
        {
            Default();
        }

        public MinerSpriteSheetAnimation(string name, int startFrame, int endFrame, bool loop) : base(name, startFrame, endFrame, loop)
        {
            Default();
        }

        public MinerSpriteSheetAnimation(string name, int startFrame, int endFrame, bool loop, string nextAnimation) : base(name, startFrame, endFrame, loop, nextAnimation)
        {
            Default();
        }

        private void Default()
        {
            ShowMeAtEnd = true;
            ShowContentAtStart = false;
            ShowContentAtEnd = true;
            // Uses NumFrames as the base constructor left it: 10 frames give a StopFrame of 9.
            // StartDelay, FrameRect, ChangeContentAtStart and ChanceOfShowing are not set here, so
            // StartDelay stays null.
            StopFrame = (NumFrames - 1);
            StopAtTheEnd = true;
            // A 0-0 range always yields 0 from UpdateRandomValue.
            LoopCount = Range.FromValues(0, 0);
            EndDelay = Range.FromValues(0, 0);
            Sound = string.Empty;
            UsePan = true;
            ParticeData = new List<ParticleAnimationData>();
            DependentAnimations = new List<DependentAnimationData>();
            AniamtionShift = new Vector2();
        }

        public int StopFrame { get; set; }

        public Rectangle FrameRect { get; set; }

        public bool ShowMeAtEnd { get; set; }

        public bool ShowContentAtStart { get; set; }

        public bool ShowContentAtEnd { get; set; }

        public bool StopAtTheEnd { get; set; }

        public bool ChangeContentAtStart { get; set; }

        public Range LoopCount { get; set; }

        public Range EndDelay { get; set; }

        public Range StartDelay { get; set; }

        public string Sound { get; set; }

        public bool UsePan { get; set; }

        public List<ParticleAnimationData> ParticeData 
        { 
            get; 
            set;
        }
        public List<DependentAnimationData> DependentAnimations
        {
            get;
            set;
        }

        public Vector2 AniamtionShift
        {
            get;
            set;
        }
        
        public float ChanceOfShowing
        {
            get;
            set;
        }

        private int bootToInt(bool value)
        {
            if (value == true)
            {
                return 1;
            }
            return 0;
        }

        public void Deserialize()
        {

        }

        /// <summary>
        /// Booleans are written as 1 or 0, and a null NextAnimation becomes an empty attribute.
        /// Loop counts, delays, sound, particles and followers are not written. Example: Name idle,
        /// frames 0 to 9, looping, starts with &lt;Sheet id="idle" begin="0" end="9" loop="1".
        /// </summary>
        public string ToXml()
        {
            return "<Sheet id=\"" + Name + "\" begin=\"" + StartFrame + "\" end=\"" + EndFrame + "\" loop=\"" + bootToInt(Loop) + "\" next=\"" + NextAnimation + "\" showContentAtStart=\"" + bootToInt(ShowContentAtStart) + "\" showContentAtEnd=\"" + bootToInt(ShowContentAtEnd) + "\" showMeAtTheEnd=\"" + bootToInt(ShowMeAtEnd) + "\" stopAtEnd=\"" + bootToInt(StopAtTheEnd) + "\"/>";
        }
    }
}
