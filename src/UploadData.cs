/*
 * Groups the gun, ally and armor lists that NetManager.uploadAccountData serializes into
 * UserData.data before posting.
 */
using UnityEngine;
using System.Collections.Generic;

public class UploadData
{
    public List<UploadGun> primaryGuns { get; set; }
    public List<UploadGun> secondaryGuns { get; set; }
    public List<UploadAlly> allys { get; set; }
    public List<UploadArmor> armors { get; set; }
}
