/*
 * Shows a layer holding TopClanMatesComponent at depth 30. ShowTopMates stores a callback and
 * shows the layer; OnShow asks the component for its tab data and runs the callback once when that
 * request answers, then clears it.
 */
using UnityEngine;
using System;

public class ClanTopMatesLayer : BaseLayer {

    private static ClanTopMatesLayer instance;
    public TopClanMatesComponent topMatesComponent;

    private static System.Action callBack;

    protected override void Init()
    {
        instance = this;
        depth_level = 30;
       
    }

    public static void ShowTopMates(System.Action _callBack)
    {
        callBack = _callBack;
        BaseLayer.Show<ClanTopMatesLayer>();

    }

    #region Base
    protected override void OnShow()
    {
        instance.topMatesComponent.gameObject.SetActive(true);
        // The result value is ignored; the callback only signals that the request finished.
        instance.topMatesComponent.GetTabData(delegate(MainInterface.AsyncOperationResult result) {
            if (callBack != null)
            {
                callBack();
                callBack = null;
            }
        });
    }

    protected override void OnFinishHiding()
    {
    }

    protected override void OnResize()
    {
    }

    public static void HideIfExist()
    {
        if (IsDisplayed<ClanTopMatesLayer>()) 
           	registered_layers[typeof(ClanTopMatesLayer)].Hide();
    }
    /// <summary>
    /// Calls UpdatePlayerRow on the component every frame while the layer is active.
    /// </summary>
    void Update()
    {
        topMatesComponent.UpdatePlayerRow();
    }
    #endregion
}
