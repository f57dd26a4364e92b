/*
 * Shows a different loading screen texture each run by working through a shuffled order of indices
 * kept in the LoadingScreen user setting as JSON. Start loads or builds the order, shows the first
 * index and drops it, then reshuffles once the order is used up or saves what is left.
 */
using UnityEngine;
using System.Collections.Generic;
using BrivaRo.MiniJSON;

[AdvancedInspector.AdvancedInspector(true, false)]
public class UITextureCycle : MonoBehaviour {
    [SerializeField] private Texture2D[] m_ScreenList;
    private List<int> m_UserList;

    // Use this for initialization
    void Start () {
        var lTexture = GetComponent<UITexture>();

        if (lTexture != null) {
            LoadScreens();

            // Takes the next index in the saved order and removes it, so the next run shows the
            // following one.
            int lIndex = m_UserList[ 0 ];
            lTexture.mainTexture = m_ScreenList[lIndex];
            m_UserList.RemoveAt(0);

            int lClubSelection = 0;
            User.Instance.GetSetting("CurrentClubSelection", out lClubSelection);

            // A club selection above 1 overrides the cycle with a fixed screen, e.g. selection 3
            // shows m_ScreenList[1].
            if (lClubSelection > 1) {
                lTexture.mainTexture = m_ScreenList[lClubSelection - 2];
            }
            else if (m_UserList.Count == 0) {
                RandomizeScreens();
            }
            else {
                SaveScreens();
            }
        }
    }
	
    private void LoadScreens() {
        string lJson;
        if (!User.Instance.GetSetting( "LoadingScreen", out lJson ) || string.IsNullOrEmpty( lJson )) {
            RandomizeScreens();
        }
        else {
            m_UserList = new List<int>();
            
            List<object> lList = Json.Deserialize(lJson) as List<object>;

            for (int lI = 0; lI < lList.Count; lI++) {
                // Each entry is converted to int through its text, whatever numeric type the JSON
                // reader returns.
                m_UserList.Add( int.Parse( lList[ lI ].ToString() ) );
            }

            if (m_UserList.Count == 0) {
                RandomizeScreens();
            }
        }
    }

    private void SaveScreens() {
        string lJson = Json.Serialize( m_UserList );
        User.Instance.SetSetting( "LoadingScreen", lJson );
    }

    private void RandomizeScreens() {
        m_UserList = new List<int>();

        // Set up a random collection.
        for (int lI = 0; lI < m_ScreenList.Length; lI++) {
            m_UserList.Add( lI );
        }
        int lRandOne = 0;
        int lRandTwo = 0;
        int lSwap = 0;
        int lCount = m_ScreenList.Length;

        // Performs five random swaps per screen; Random.Range with ints excludes lCount, so both
        // picks are valid indices.
        for (int lI = 0; lI < m_ScreenList.Length * 5; lI++) {
            lRandOne = Random.Range(0, lCount);
            lRandTwo = Random.Range(0, lCount);

            lSwap = m_UserList[lRandOne];
            m_UserList[lRandOne] = m_UserList[lRandTwo];
            m_UserList[lRandTwo] = lSwap;
        }

        SaveScreens();
    }
}
