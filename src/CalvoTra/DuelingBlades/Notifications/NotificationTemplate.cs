/*
 * Immutable message template looked up by notification id; an expiration time of 0 or less means
 * requests using it never expire.
 */
using UnityEngine;

namespace CalvoTra.DuelingBlades.Notifications {
public class NotificationTemplate {

    int id;
    string message;
    float expirationTime;

    public NotificationTemplate(int id, string message, float expirationTime) {
        this.id = id;
        this.message = message;
        this.expirationTime = expirationTime;
    }

    public int GetId() {
        return id;
    }

    public string GetMessage() {
        return message;
    }

    public float GetExpirationTime() {
        return expirationTime;
    }

    public override string ToString() {
        return "NotificationTemplate [msg=" + message + ", expire=" + expirationTime + "]";
    }
}

}
