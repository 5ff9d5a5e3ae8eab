/*
 * Callback receiving a ResponseResult, either success or error.
 */
namespace CalvoTra.DuelingBlades.Network.ResponseService
{
    public delegate void ReceivedResponse(ResponseResult responseResult);
}
