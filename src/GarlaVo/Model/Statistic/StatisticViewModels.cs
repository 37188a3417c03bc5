/*
 * Keeps a counted set of string keys as bindable rows plus a running total, and after each change
 * rewrites every row's share and percent text. AddItem increments a row or creates one. RemoveItem
 * and RePlace decrement a row or drop it, and RePlace then adds the new key, so the total is
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.ComponentModel;
using System.Runtime.CompilerServices;
using GarlaVo.Controller.Statistic;
using System.Windows;

namespace GarlaVo.Model.Statistic
{
    public class StatisticViewModels : ObservableCollection<StatisticViewModel>
    {
        /// <summary>
        /// Sum of all row values. Every change path adjusts it before Refreash divides by it.
        /// </summary>
        int totalNum = 0;

        public void AddItem(string key)
        {
            bool isExisted = false;
            totalNum++;
            foreach (StatisticViewModel item in this)
            {
                if (item.Key.Equals(key))
                {
                    isExisted = true;
                    item.Value += 1;
                    break;
                }
            }
            // New keys start at 1, and removal drops a row instead of letting it fall below 1.
            if (!isExisted)
            {
                StatisticViewModel statisticViewModel = new StatisticViewModel();
                statisticViewModel.Key = key;
                statisticViewModel.Value = 1;
                this.Add(statisticViewModel);
            }
            Refreash();
        }

        public void RemoveItem(string key)
        {
            foreach (StatisticViewModel item in this)
            {
                if (item.Key.Equals(key))
                {
                    // The total drops by one with the count, so the shares still add up to 100%.
                    totalNum--;
                    if (item.value > 1)
                    {
                        item.Value -= 1;
                    }
                    else
                    {
                        this.Remove(item);
                    }
                    break;
                }
            }

            Refreash();
        }

        /// <summary>
        /// Returns false and changes nothing when oldKey has no row.
        /// </summary>
        public bool RePlace(string oldKey, string newKey)
        {
            foreach (StatisticViewModel item in this)
            {
                if (item.Key.Equals(oldKey))
                {
                    totalNum--;
                    if (item.value > 1)
                    {
                        item.Value -= 1;
                    }
                    else
                    {
                        // Removing inside the foreach works only because the loop is left right
                        // after; continuing would make the enumerator throw.
                        this.Remove(item);
                    }
                    AddItem(newKey);
                    return true;
                }
            }
            return false;
        }

        public void ClearResult()
        {
            totalNum = 0;
            this.Clear();
        }

        private void Refreash()
        {
            try
            {
                //标注后更新统计界面
                if (totalNum == 0) return;
                // Example: rows A 2 and B 1 with total 3 give A 0.6667 and "66.67%", and B 0.3333
                // and "33.33%".
                foreach (StatisticViewModel item in this)
                {
                    item.Rate = item.Value / totalNum;
                    item.Description = (Math.Round(item.Rate * 100, 2).ToString() + "%");
                }
            }
            catch
            {

            }
        }
    }
}
