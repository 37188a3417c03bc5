/*
 * Tallies recognised vehicles under one category: each vehicle whose derived model key is not
 * App.UnKnownKey adds one count to App.RightKey. User corrections then move counts between keys
 * through RePlace. ReplaceDic keeps each car's latest key for IsErr, and ClearResult empties all
 * stores together.
 */
using GarlaVo.Model.Statistic;
using System;
using System.Collections.Generic;
using GarlaVo.Model;

namespace GarlaVo.Controller.Statistic
{
    class CarIdentifyRateStatisticController : IStatisticController
    {
        Dictionary<string, bool> hasStatisticDic = new Dictionary<string, bool>();

        StatisticViewModels statisticViewModels = new StatisticViewModels();

        public Dictionary<string, string> ReplaceDic = new Dictionary<string, string>();

        public void IAddResult(string itemKey, object item)
        {
            // The key is marked before parsing, so an item that throws below, such as a non-Result
            // whose cast gives null, is never retried under the same key.
            if (hasStatisticDic.ContainsKey(itemKey)) return;
            hasStatisticDic.Add(itemKey, true);
            try
            {
                GarlaVo.Model.Result result = item as GarlaVo.Model.Result;
                string key;
                foreach (RecVehicle recVehicle in result.RecVehicles)
                {
                    key = recVehicle.RecModel.ModelName != null ? recVehicle.RecModel.ModelName : recVehicle.RecModel.MainBrand + "-" + recVehicle.RecModel.SubBrand + "-" + recVehicle.RecModel.ModelYear;

                    if (!key.Equals(App.UnKnownKey))
                    {
                        statisticViewModels.AddItem(App.RightKey);
                    }
                }

            }
            catch
            {

            }
        }

        public void RePlace(string oldKey, string newKey, string carId)
        {
            // Example: after four RightKey counts, replacing RightKey with App.ErrKey for a car
            // leaves RightKey 3 and ErrKey 1 with the total still 4, so the shares read 75% and
            // 25%. The same car and key again returns here.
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

        public bool IsErr(string carId)
        {
            if (ReplaceDic.ContainsKey(carId) && ReplaceDic[carId].Equals(App.ErrKey)) return true;
            else return false;
        }
    }
}
