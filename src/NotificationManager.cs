/*
 * Queues notifications and feeds them one at a time to NotificationDialogController.Instance.
 * Update waits until that dialog exists and is neither open nor animating. It then shows the
 * oldest entry, with shows spaced at least one real-time second apart. The object survives scene
 * loads and publishes itself as Instance in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationManager : MonoBehaviour
{
    private static NotificationManager s_mgr;

    private List< Notification > notificationList;

    private struct Notification
    {
        public string title;
        public string description;
        public Material icon;

        public Notification(string title, string description, Material icon)
        {
            this.title = title;
            this.description = description;
            this.icon = icon;
        }
    }

    public static NotificationManager Instance { get { return s_mgr;}}

    public void AddNotification(string title, string description, Material icon)
    {
        notificationList.Add(new Notification(title, description, icon));
    }

    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad( gameObject );
        s_mgr = this;
        // The list exists only after Start, so calling AddNotification earlier throws.
        notificationList = new List<Notification>();
    }

    // Update is called once per frame
    void Update()
    {
        if (NotificationDialogController.Instance == null)
        {
            return;
        }

        if (NotificationDialogController.Instance.IsThisDialogOpen
            || NotificationDialogController.Instance.IsAnimating)
        {
            return;
        }

        if ( notificationList.Count == 0 )
        {
            // An empty queue resets the timer, so the next added notification is shown without
            // waiting.
            nextCheck = 0;
            return;
        }

        if ( Time.realtimeSinceStartup < nextCheck )
            return;
        // Example: a notification shown at 5.0 s since startup makes the next one wait until 6.0 s
        // and until the dialog has closed.
        nextCheck = Time.realtimeSinceStartup + 1;

        NotificationDialogController.Instance.SetNotification(
            notificationList[0].title,
            notificationList[0].description,
            notificationList[0].icon);

        notificationList.RemoveAt(0);
    }

    private float nextCheck;
}
