using System;
using UnityEngine;

/// <summary>
/// A machine's card in the lobby: the bundle it opens and whether it is locked. The tk2dUIItem
/// on its object takes the click.
/// </summary>
public class LobbyCard : MonoBehaviour
{
    public enum NewType
    {
        None
    }

    public event Action<LobbyCard> OnClick;

    public BundleDescription Bundle { get; private set; }

    public bool Locked { get; protected set; }

    public void Populate(BundleDescription bundle, bool locked, NewType newType)
    {
        Bundle = bundle;
        Locked = locked;
    }

    private void Start()
    {
        GetComponent<tk2dUIItem>().OnClick += () =>
        {
            if(OnClick != null)
            {
                OnClick(this);
            }
        };
    }
}
