/*
 * Splits recognised vehicles into known and unknown counts: every vehicle in a result adds one
 * count to App.UnKnownKey or App.KnownKey, depending on its derived model key. Item keys stop a
 * result from being counted twice, and corrections go through RePlace. The view shows the
 * collection returned by GetBindingData.
 */
using GarlaVo.Model.Statistic;
using System;
using System.Collections.Generic;

using GarlaVo.Model;

namespace GarlaVo.Controller.Statistic
{
    public class CarIndentifyStatisticController : IStatisticController
    {
        Dictionary<string, bool> hasStatisticDic = new Dictionary<string, bool>();

        StatisticViewModels statisticViewModels = new StatisticViewModels();

        public Dictionary<string, string> ReplaceDic = new Dictionary<string, string>();

        public void IAddResult(string itemKey, object item)
        {
            if (hasStatisticDic.ContainsKey(itemKey)) return;
            hasStatisticDic.Add(itemKey, true);
            try
            {
                GarlaVo.Model.Result result = item as GarlaVo.Model.Result;
                string key;
                foreach (RecVehicle recVehicle in result.RecVehicles)
                {
                    // Uses the model name when present, otherwise brand, sub-brand and model year
                    // joined by hyphens, e.g. "X-Y-Z". The unknown check below compares this whole
                    // string.
                    key = recVehicle.RecModel.ModelName != null ? recVehicle.RecModel.ModelName : recVehicle.RecModel.MainBrand + "-" + recVehicle.RecModel.SubBrand + "-" + recVehicle.RecModel.ModelYear;
                    if (key.Equals(App.UnKnownKey))
                    {
                        statisticViewModels.AddItem(App.UnKnownKey);
                    }
                    else
                    {
                        statisticViewModels.AddItem(App.KnownKey);
                    }
                }

            }
            catch
            {

            }
        }

        public void RePlace(string oldKey, string newKey, string carId)
        {
            // Same car and same new key as last time: returning here keeps one correction from
            // being counted twice.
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
            // True only when the most recent replacement recorded for this car was App.ErrKey;
            // cars never replaced give false.
            if (ReplaceDic.ContainsKey(carId) && ReplaceDic[carId].Equals(App.ErrKey)) return true;
            else return false;
        }
    }
}
