using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A page of machine cards in the lobby, laid out from a layout config.
/// </summary>
public abstract class LobbyPage : MonoBehaviour
{
    public LobbyCard SingleCardPrefab;
    public float SingleCardWidth;
    public float SingleCardHeight;
    public Transform CardParent;

    /// <summary>
    /// Called with the card the player clicked.
    /// </summary>
    public Action<LobbyCard> OnCardClick;

    protected LobbyLayoutConfig Config { get; set; }

    /// <summary>
    /// Gets or sets the card that shines next.
    /// </summary>
    protected int NextShineCardIndex { get; set; }

    protected LobbyCard[] Cards1x1 { get; set; }

    protected List<LobbyCard> EnabledCards = new List<LobbyCard>();

    public abstract void Populate(LobbyLayoutConfig layoutConfig);
}
