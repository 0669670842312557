/*
 * Holds the label, icon and checkbox parts that ContractItemController fills in for each
 * requirement or reward row.
 */
using UnityEngine;

namespace BrilaRia
{
  public class ContractItemElement : MonoBehaviour
  {

    public UILabel ElementLabel;
    public UISprite ElementIcon;

    /// <summary>
    /// Initialize deactivates this checkbox's game object on every row it creates.
    /// </summary>
    public UIEventTrigger ElementCheckBox;
  }
}
