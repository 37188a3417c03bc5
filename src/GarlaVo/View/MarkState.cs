/*
 * Three marking modes named CarType, CarIndentify and CarColor.
 */
namespace GarlaVo.View
{
    public enum MarkState
    {
        CarType,
        CarIndentify,
        CarColor
    }
}
