using System;
using System.Collections.Generic;

namespace SOLTAZO
{
    /// <summary>
    /// Награда за задание: валюта (CurrencyType.ToString()) - количество
    /// </summary>
    [Serializable]
    public class SOLTAZOReward
    {
        public Dictionary<string, int> Rewards = new Dictionary<string, int>();
    }
}
