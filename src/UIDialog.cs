/*
 * Shows one message at a time from a first-in, first-out queue, and creates the dialog from the
 * UIDialog resource if there is none yet. Queue wraps its arguments in a DialogMessage and hands
 * it to the shared instance. Update shows the next message whenever the panel is hidden. Confirm
 * hides the panel and passes the user's choice to that message's callback, which lets the next
 * message appear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIDialog : MonoBehaviour
{
    private static UIDialog instance;

    public CanvasRenderer DialogPanel;
    public CanvasRenderer Dialog;
    public Button ConfirmButton;
    public Button CancelButton;
    public Button OkButton;
    public Text Title;
    public Text Text;

    private Action<bool> callback;

    /// <summary>
    /// Guards ShowNext so that a direct call cannot replace a message still on screen; only Confirm
    /// clears it.
    /// </summary>
    private bool displaying;

    private Queue<DialogMessage> messageQueue;

    public struct DialogMessage
    {
        public string Title;
        public string Text;
        public bool ShowCancelButton;
        public Action<bool> ConfirmCallback;
    }

    void Awake()
    {
        instance = this;
        messageQueue = new Queue<DialogMessage>();
        DialogPanel.gameObject.SetActive(false);
        displaying = false;
    }

    public static void Queue(string title, string text, bool showCancelButton = false, Action<bool> confirmCallback = null)
    {
        // Unity's null check also counts a destroyed instance (e.g. after a scene change), so a
        // new dialog is made for it.
        if (instance == null)
        {
            GameObject dialogObject = Instantiate(Resources.Load<GameObject>("UIDialog"));
            if (dialogObject != null)
            {
                instance = dialogObject.GetComponent<UIDialog>();
            }
            else
            {
                Debug.LogError("Unable to instantiate UIDialog!");
            }
        }

        DialogMessage message = new DialogMessage()
        {
            Title = title,
            Text = text,
            ShowCancelButton = showCancelButton,
            ConfirmCallback = confirmCallback
        };
        instance.DoQueue(message);
    }

    public void DoQueue(DialogMessage m)
    {
        lock (messageQueue)
        {
            messageQueue.Enqueue(m);
        }
    }

    void Update()
    {
        // Waits until the current dialog is dismissed, so messages appear in the order they were
        // queued.
        if (!DialogPanel.gameObject.activeSelf && messageQueue != null && messageQueue.Count > 0)
        {
            ShowNext();
        }
    }

    public void ShowNext()
    {
        if (!displaying && messageQueue.Count > 0)
        {
            displaying = true;
            DialogMessage m = messageQueue.Dequeue();
            Title.text = m.Title;
            Text.text = m.Text;
            CancelButton.gameObject.SetActive(m.ShowCancelButton);
            // Confirm and Cancel appear together for yes/no questions; otherwise only OK is shown.
            ConfirmButton.gameObject.SetActive(m.ShowCancelButton);
            OkButton.gameObject.SetActive(!m.ShowCancelButton);
            // Kept for Confirm, because the message has already left the queue.
            callback = m.ConfirmCallback;
            DialogPanel.gameObject.SetActive(true);
        }
    }

    public void Confirm(bool confirmed)
    {
        DialogPanel.gameObject.SetActive(false);
        displaying = false;
        // Messages queued without a callback just close.
        if (callback != null)
        {
            callback(confirmed);
        }
    }

}
