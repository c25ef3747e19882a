/*
 * Loads the player's PVP records each time the page shows: BeginShow starts the waiting indicator
 * and the request, and the callback ends it, then, on status 1, replaces the rows with one
 * RecordRow per record in the reply's content.
 */
using System.Collections.Generic;
using Assets._Assets_.Scripts.Server;
using LitJson;
using UnityEngine;

/// <summary>
/// The player's past PVP battles, newest first, from the game server.
/// </summary>
public class PVPRecordsPopPage : BaseViewPage
{
    public UIGrid RowList;

    public override void BeginShow()
    {
        base.BeginShow();
        UIManager.Instance.WaitingBegin();
        NetManager.Instance.getPvpRecordList(getPvpRecordListCallback);
    }

    public void getPvpRecordListCallback(WWW www)
    {
        // The waiting indicator ends before the error check, so a failed request does not leave it
        // on screen.
        UIManager.Instance.WaitingEnd();
        if (www.error != null)
        {
            DEBUG.Log("get records error is :" + www.error);
            return;
        }
        ResponseObj response = JsonMapper.ToObject<ResponseObj>(www.text);
        if (response.status == 1)
        {
            // Rows are cleared only after a successful reply, so an error or another status leaves
            // the previous list showing.
            PVPViewPage.ClearRows(RowList);
            foreach (PVPRecord record in JsonMapper.ToObject<List<PVPRecord>>(response.content))
            {
                PVPViewPage.AddRow<RecordRowController>(RowList, "RecordRow").SetRowValue(record);
            }
        }
    }
}
