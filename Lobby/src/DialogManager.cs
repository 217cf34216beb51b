using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates dialogs and shows them one at a time, the next when the shown one closes.
/// </summary>
public class DialogManager
{
    private List<Dialog> waiting = new List<Dialog>();

    public Dialog Current { get; private set; }

    /// <summary>
    /// Makes the dialog on a hidden object of that name; Queue shows it.
    /// </summary>
    public T CreateDialog<T>(string name) where T : Dialog, new()
    {
        GameObject dialogObject = new GameObject(name);
        dialogObject.SetActive(false);
        return dialogObject.AddComponent<T>();
    }

    /// <summary>
    /// A dialog queued in front goes ahead of those already waiting.
    /// </summary>
    public void Queue(Dialog dialog, bool inFront)
    {
        waiting.Insert(inFront ? 0 : waiting.Count, dialog);
        ShowNext();
    }

    private void ShowNext()
    {
        if(Current != null || waiting.Count == 0)
        {
            return;
        }
        Current = waiting[0];
        waiting.RemoveAt(0);
        Current.OnCloseEvent += Dialog_OnClose;
        Current.gameObject.SetActive(true);
    }

    private void Dialog_OnClose(object sender, EventArgs e)
    {
        Current.OnCloseEvent -= Dialog_OnClose;
        Current = null;
        ShowNext();
    }
}
