/*
 * Contract that takes a string key and an untyped object to add.
 */
using System;

namespace GarlaVo.Controller.Statistic
{
    public interface IStatisticController
    {
        void IAddResult(string itemKey , Object item);
    }
}
