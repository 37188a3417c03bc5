/*
 * Five call outcomes, with Success first and so the default value, zero.
 */
namespace GarlaVo.Model
{
    public enum HttpResult
    {
        Success,
        ConnectErr,
        TimeOut,
        UserNameOrPasswordErr,
        UnKnownErr
    }
}
