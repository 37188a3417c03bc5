/*
 * Base for statistic models that can produce a StatisticViewModels collection for display.
 */
namespace GarlaVo.Model.Statistic
{
    public abstract class AbstractStatisticModel : BaseModel
    {
        public abstract StatisticViewModels GetViewModel();
    }
}
