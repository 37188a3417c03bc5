/*
 * Counts recognised vehicles per colour name, adding one count for each vehicle in a result under
 * its Color.ColorName. The item-key guard, the correction path through RePlace and the per-car
 * record in ReplaceDic match the other statistic controllers in this namespace.
 */
using GarlaVo.Model.Statistic;
using System;
using System.Collections.Generic;
using GarlaVo.Model;

namespace GarlaVo.Controller.Statistic
{
   public class ColorStatisticController : IStatisticController
    {
        Dictionary<string, bool> hasStatisticDic = new Dictionary<string, bool>();

        StatisticViewModels statisticViewModels = new StatisticViewModels();

        public Dictionary<string, string> ReplaceDic = new Dictionary<string, string>();

        public void IAddResult(string itemKey, object item)
        {
            if (hasStatisticDic.ContainsKey(itemKey)) return;
            hasStatisticDic.Add(itemKey, true);
            // An exception ends the loop but keeps the counts already added for earlier vehicles
            // of the same result, and the item key stays marked as counted.
            try
            {
                GarlaVo.Model.Result result = item as GarlaVo.Model.Result;
                foreach (RecVehicle recVehicle in result.RecVehicles)
                {
                    statisticViewModels.AddItem(recVehicle.Color.ColorName);
                }
            }
            catch
            {

            }
        }

        public void RePlace(string oldKey, string newKey, string carId)
        {
            if (ReplaceDic.ContainsKey(carId) && ReplaceDic[carId].Equals(newKey)) return;
            if (!ReplaceDic.ContainsKey(carId))
            {
                ReplaceDic.Add(carId, newKey);
            }
            else
            {
                ReplaceDic[carId] = newKey;
            }
            statisticViewModels.RePlace(oldKey, newKey);
        }

        public void ClearResult()
        {
            hasStatisticDic.Clear();
            statisticViewModels.ClearResult();
            ReplaceDic.Clear();
        }

        public StatisticViewModels GetBindingData()
        {
            return statisticViewModels;
        }

        /// <summary>
        /// Reports whether the last correction stored for this car set it to App.ErrKey.
        /// </summary>
        public bool IsErr(string carId)
        {
            if (ReplaceDic.ContainsKey(carId) && ReplaceDic[carId].Equals(App.ErrKey)) return true;
            else return false;
        }
    }
}
