/*
 * Counts recognised vehicles per car model, with one entry per distinct derived key. Results are
 * taken once per item key, and corrections move single counts from one model key to another
 * through RePlace. The same StatisticViewModels instance is shared with the view via
 * GetBindingData. ClearResult resets the item keys too, so results seen before the reset are
 * counted again afterwards.
 */
using GarlaVo.Model.Statistic;
using System;
using System.Collections.Generic;
using GarlaVo.Model;

namespace GarlaVo.Controller.Statistic
{
   public class CarTypeStatisticController : IStatisticController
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
                    // Falls back to brand, sub-brand and model year when ModelName is null, e.g.
                    // "X-Y-Z".
                    key = recVehicle.RecModel.ModelName != null ? recVehicle.RecModel.ModelName : recVehicle.RecModel.MainBrand + "-" + recVehicle.RecModel.SubBrand + "-" + recVehicle.RecModel.ModelYear;

                    statisticViewModels.AddItem(key);

                }

            }
            catch
            {

            }
        }

        public void RePlace(string oldKey, string newKey,string carId)
        {
            // ReplaceDic is updated even when oldKey has no entry in the collection; in that case
            // the counts stay as they are.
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
