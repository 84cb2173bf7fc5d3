/*
 * Carries an engine update action, its string parameters and a flag telling whether to save
 * progress.
 */
using System.Collections.Generic;
using MinerCoreModul.Common;

namespace MinerCoreModul.engine
{
	public class EngineUpdateEventParams
	{
		public bool Saveprogress;

		public EngineUpdateAction Action { get; set; }

		public List<string> Params { get; set; }
	}
}
