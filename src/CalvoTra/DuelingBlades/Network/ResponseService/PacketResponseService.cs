/*
 * Listeners fire once and are served in registration order: a result goes to the earliest matching
 * listener, which is then dropped. HasPendingResponse reports whether any listener for a type is
 * still waiting.
 */
using UnityEngine;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Injection;

namespace CalvoTra.DuelingBlades.Network.ResponseService
{
	/// <summary>
	/// Keeps the registered response listeners and notifies the first one waiting for a received response.
	/// </summary>
	public class PacketResponseService
	{
		public List<ResponseHandler> ResponseHandlers = new List<ResponseHandler>();

		public void BroadcastResponseResult(ResponsePacket responseType, ResponseResult result)
		{
			Debug.Log("Broadcasting packet response: " + responseType + " result: " + result);
			for (var i = 0; i < ResponseHandlers.Count; i++)
			{
				var handler = ResponseHandlers[i];
				if (responseType == handler.ResponseType)
				{
					handler.ReceivedResponse(result);
					// The handler runs before it is removed from index i. Because of the break, a
					// second listener for the same type stays queued for the next result of that
					// type.
					ResponseHandlers.RemoveAt(i);
					break;
				}
			}
		}

		public void RegisterResponseListener(ResponsePacket responseType, ReceivedResponse receivedResponse)
		{
			ResponseHandlers.Add(new ResponseHandler(responseType, receivedResponse));
		}

		public bool HasPendingResponse(ResponsePacket responseType)
		{
			var hasResponse = false;
			foreach (var handler in ResponseHandlers)
			{
				if (responseType == handler.ResponseType)
				{
					hasResponse = true;
					break;
				}
			}
			return hasResponse;
		}
	}
}
