/*
 * Builds animation settings from XML elements. Each FromXml reads named attributes, falls back to
 * a fixed default when an attribute is absent, and parses numbers into the properties of a new
 * object.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Common;
using MinesweeperPathfinderModel.Engine.Collections;

namespace MinerCoreModul
{
	public class DependentAnimationData
	{
		public string AnimationName { get; set; }
		public int StartDelay { get; set; }
		public float Scale { get; set; }
        public float CenterX { get; set; }
        public float CenterY { get; set; }
        
		public static DependentAnimationData FromXml(XElement node)
		{
			// Cloning gives a writable copy, so changing a separator here leaves the shared
			// current culture untouched. Float values are parsed with NumberStyles.Any, which
			// includes currency style, and that is where the currency separator set to '.'
			// applies.
			var ci = (CultureInfo) LocalizationManager.CurrentCulture.Clone();
			ci.NumberFormat.CurrencyDecimalSeparator = ".";
			
			// Absent attributes yield an empty name, delay 0, and 1 for scale and both centers. A
			// present but malformed number makes Parse throw a FormatException.
			return new DependentAnimationData
				{
					AnimationName = node.Attributes("name").GetValueOrDefault(""),
					StartDelay = int.Parse(node.Attributes("delay").GetValueOrDefault("0")),
					Scale = float.Parse(node.Attributes("scale").GetValueOrDefault("1"), NumberStyles.Any, ci),
                    CenterX = float.Parse(node.Attributes("centerX").GetValueOrDefault("1"), NumberStyles.Any, ci),
                    CenterY = float.Parse(node.Attributes("centerY").GetValueOrDefault("1"), NumberStyles.Any, ci),
				};
		}
	}

	public class ParticleAnimationData
	{
		public string ParticleEffectName { get; set; }
		public int StartDelay { get; set; }
		public int TriggerCount { get; set; }
		public float Scale { get; set; }
		public int CenterX { get; set; }
		public int CenterY { get; set; }

		public static ParticleAnimationData FromXml(XElement node)
		{
			var ci = (CultureInfo) LocalizationManager.CurrentCulture.Clone();
			ci.NumberFormat.CurrencyDecimalSeparator = ".";

			// Unlike DependentAnimationData, the centers here go through int.Parse, so a value
			// such as "0.5" fails to parse. triggerCount defaults to 1 when absent.
			return new ParticleAnimationData
				{
					ParticleEffectName = node.Attributes("name").GetValueOrDefault(""),
					StartDelay = int.Parse(node.Attributes("delay").GetValueOrDefault("0")),
					TriggerCount = int.Parse(node.Attributes("triggerCount").GetValueOrDefault("1")),
					Scale = float.Parse(node.Attributes("scale").GetValueOrDefault("1"), NumberStyles.Any, ci),
					CenterX = int.Parse(node.Attributes("centerX").GetValueOrDefault("1")),
					CenterY = int.Parse(node.Attributes("centerY").GetValueOrDefault("1")),
				};
		}
	}
} //end namespace
