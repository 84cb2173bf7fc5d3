/*
 * Contract for a disposable store of numeric statistics keyed by string, with read, add, set, and
 * serialization to and from text.
 */
using System;
using System.Collections.Generic;

namespace MinesweeperCore.Statitstic.Helpers
{
    public interface IStatisticHelper: IDisposable
    {
        double GetValue(String key);

        double AddToValue(String key, double value);

        void SetValue(String key, double value);

        String Serialize();

        void Deserialize(List<String> data);

        void DeleteInstance();
    }
}
