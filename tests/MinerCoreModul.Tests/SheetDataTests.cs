/*
 * Checks the sprite-sheet and linked-animation data classes: their defaults, XML output and XML
 * reading, where missing attributes take default values.
 */
using System.Xml.Linq;
using Xunit;

namespace MinerCoreModul.Tests
{
    public class SheetDataTests
    {
        [Fact]
        public void SpriteSheetAnimation_DefaultsAndToXml()
        {
            var sheet = new MinerSpriteSheetAnimation("explode", 2, 6, true, "smoke");

            // A sheet from frame 2 to 6 reports a StopFrame of 4.
            Assert.Equal(4, sheet.StopFrame);
            Assert.Equal(0, sheet.LoopCount.From);
            Assert.Empty(sheet.DependentAnimations);
            Assert.Equal("", sheet.Sound);
            // Constructor values and defaults are written out as attributes, with flags as 1 or 0.
            Assert.Equal("<Sheet id=\"explode\" begin=\"2\" end=\"6\" loop=\"1\" next=\"smoke\" showContentAtStart=\"0\" showContentAtEnd=\"1\" showMeAtTheEnd=\"1\" stopAtEnd=\"1\"/>", sheet.ToXml());
        }

        [Fact]
        public void FromXml_ReadsAttributesAndDefaults()
        {
            var dependent = DependentAnimationData.FromXml(XElement.Parse("<DependentAnimation name=\"smoke\" delay=\"50\" scale=\"0.5\" centerX=\"2.5\"/>"));
            var particle = ParticleAnimationData.FromXml(XElement.Parse("<ParticleTrigger name=\"sparks\" triggerCount=\"3\" centerY=\"-4\"/>"));

            Assert.Equal("smoke", dependent.AnimationName);
            Assert.Equal(50, dependent.StartDelay);
            Assert.Equal(0.5f, dependent.Scale);
            Assert.Equal(2.5f, dependent.CenterX);
            // CenterY is not given, so it takes its default of 1.
            Assert.Equal(1f, dependent.CenterY);
            Assert.Equal("sparks", particle.ParticleEffectName);
            // The particle's missing delay and scale default to 0 and 1.
            Assert.Equal(0, particle.StartDelay);
            Assert.Equal(3, particle.TriggerCount);
            Assert.Equal(1f, particle.Scale);
            Assert.Equal(-4, particle.CenterY);
        }
    }
}
