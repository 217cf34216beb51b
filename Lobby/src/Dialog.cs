using System;
using UnityEngine;

/// <summary>
/// Base of the game's dialogs: closing hides the dialog and raises OnCloseEvent.
/// </summary>
public class Dialog : MonoBehaviour
{
    public event EventHandler OnCloseEvent;

    public void Close()
    {
        gameObject.SetActive(false);
        if(OnCloseEvent != null)
        {
            OnCloseEvent(this, EventArgs.Empty);
        }
    }
}
