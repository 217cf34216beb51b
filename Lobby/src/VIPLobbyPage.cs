using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Engine;

public class VIPLobbyPage : LobbyPage
{
    /// <summary>
    /// The grid is 4 columns by 2 rows, and Populate places one machine per column.
    /// </summary>
    private static int CellsOnX = 4;
    private static int CellsOnY = 2;
    /// <summary>
    /// This is computed once when the class loads, giving 8 cells, and it does not track later
    /// changes to CellsOnX or CellsOnY.
    /// </summary>
    private static int CellCount = CellsOnX * CellsOnY;
    
    public override void Populate( LobbyLayoutConfig layoutConfig )
    {
        Config = layoutConfig;
        
        // The integer overload of Random.Range excludes its upper bound, so the index falls
        // between 0 and 7.
        NextShineCardIndex = UnityEngine.Random.Range( 0, CellCount );
        
        // The cards must exist before SetCard indexes into Cards1x1.
        TryBuildCards();
        
        // this puts each VIP machine in a different column, in the order of slot machinges given in
        // the layout config
        for ( int j = 0; j < CellsOnX; j++ )
        {
            List<BundleDescription> realBundles = UserManager.Instance.User.LastBundleConfig.Bundles;
            List<BundleDescription> bundles = new List<BundleDescription>();

            String machineName = null;
            // Columns past the configured names get only the blank entry, so neither of their rows
            // shows a machine.
            if ( j < Config.MachineName.Length )
            {
                machineName = Config.MachineName[j].Name;
            }

            BundleDescription blank = null;
            // This null takes row 0, so the machine lands in row 1 (y = 1).
            bundles.Add( blank ); // index 0 has the large header results, which we won't need here 
            if ( !String.IsNullOrEmpty( machineName ) )
            {
                BundleDescription b = realBundles.FirstOrDefault( x => x.Name == machineName );
                // Machines strings with "ComingSoon" in them don't have machine metadata,
                // so they won't be in the 'actual' bundle list.
                if ( machineName.Contains( "ComingSoon" ) )
                {
                    b = new BundleDescription()
                    {
                        Name = machineName,
                        LoadType = "local"
                    };
                }
                if ( b == null )
                {
                    Debug.LogError( "Couldnt find bundle for name: " + machineName );
                }
                else
                {
                    bundles.Add( b );
                }
            }

            SetCard( j, bundles.ToArray() );
        }
    }
    
    private void TryBuildCards()
    {
        // Cards are created only once, and later calls reuse them.
        if ( this.Cards1x1 != null )
        {
            return;
        }

        Cards1x1 = new LobbyCard[CellCount];
        for ( int i = 0; i < CellCount; i++ )
        {
            // Cells are filled row by row, so i = 5 gives x = 1, y = 1; each row sits
            // SingleCardHeight lower.
            int x = i % CellsOnX;
            int y = i / CellsOnX;
            
            LobbyCard card = UnityEngine.Object.Instantiate( SingleCardPrefab ) as LobbyCard;
            card.transform.parent = CardParent;
            card.transform.localPosition = new Vector3( x * SingleCardWidth, y * -SingleCardHeight );
            Cards1x1[i] = card;
        }
    }
    
    private void SetCard( int column, BundleDescription[] bundles )
    {
        LobbyCard[] activeCardGroup = Cards1x1;
                
        var modifier = Modifier.GetActive<UnlockMachinesModifier>();
        
        // True if this machine group should be locked (all cards in the group will recive this value).
        bool locked = modifier != null && modifier.Machines.IndexOf( "All" ) != -1;

        for (int y = 0; y < CellsOnY; y++)
        {
            // For example, column 2 and row 1 give i = 6.
            int i = column + y * CellsOnX;
            
            if (i < Cards1x1.Length)
            {
                Cards1x1[i].gameObject.SetActive(true);
            }

            if (activeCardGroup == null         // if we haven't been initialized
                || bundles == null              // if we don't have any Bundles to load from
                || i >= activeCardGroup.Length) // if we run off the end of the array
            {
                continue;
            }

            BundleDescription bundle = null;
            // Rows past the end of the bundle array get a null bundle.
            if (y >= 0 && y < bundles.Length)
            {
                bundle = bundles[y];
            }

            bool cardLocked = locked || (modifier != null && bundle != null && modifier.Machines.IndexOf( bundle.Name ) != -1);

            activeCardGroup[i].Populate( bundle, cardLocked, LobbyCard.NewType.None );
            // A card enabled by an earlier Populate already has its one click handler.
            if ( EnabledCards.Contains( activeCardGroup[i] ) )
            {
                continue;
            }
            // Because i is declared inside the loop, each handler captures its own card index.
            activeCardGroup[i].OnClick += (b) => { if ( OnCardClick != null ) OnCardClick( activeCardGroup[i] ); };
            EnabledCards.Add( activeCardGroup[i] );
        }
    }
    
    public void RefreshCardLocks()
    {
        if (this.Cards1x1 != null)
        {
            foreach (LobbyCard card in Cards1x1)
            {
                // Every card needs a LobbyCardVIP component, otherwise this throws.
                card.GetComponent<LobbyCardVIP>().RefreshLock();
            }
        }
    }
}
