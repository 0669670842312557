/*
 * Shows one contract in a sub-menu and lets the player settle its requirements from there.
 * PopulateContractSubMenu stores the contract in _Contract, fills the header, and rebuilds the
 * requirement, reward and penalty rows from a prefab. It also records each spawned row in a list
 * so the next call can destroy it. Each requirement checkbox calls TryRequirementsBox, which
 * spends RnD or credits and ticks the box. Once the number of completed requirements matches the
 * number of requirements, IssueReward marks the contract complete, saves it and pays out. Start
 * must run before the first populate call, because it creates the row lists.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrilaRia
{
    public class ContractSubMenuController : MonoBehaviour
    {
        #region Variables
        /// <summary>
        /// The contract currently on screen; set only by PopulateContractSubMenu and read by
        /// navigation, requirement clicks and IssueReward.
        /// </summary>
        private Contract _Contract;
        /// <summary>
        /// Rows spawned for the shown contract; requirement rows are looked up here by their
        /// "Requirement-" name.
        /// </summary>
        private List<GameObject> ContractRequirements;
        private List<GameObject> ContractRewards;
        private List<GameObject> ContractPenalties;
        public GameObject ContractElementPrefab;
        public UISprite ContractLogo;
        public UISprite ContractTypeIcon;
        public UILabel ContractSubMenuExpirationDateLabel;
        public UIEventTrigger ContractSubMenuCloseButton;
        public UILabel ContractSubText;
        public GameObject ContractDetailScrollView;
        public GameObject ContractDetailScrollBar;
        public GameObject ContractSubMenuRequirements;
        public GameObject ContractSubMenuRewards;
        public GameObject ContractSubMenuPenalties;
        public GameObject ContractSparks;
        private void Start(){
            ContractRewards = new List<GameObject>();
            ContractRequirements = new List<GameObject>();
            ContractPenalties = new List<GameObject>();
            // Wires the close button to MenuController's CloseSubMenu, passing this game object as
            // the argument.
            ContractSubMenuCloseButton.Add("onClick", MenuController.Instance, "CloseSubMenu", gameObject);
        }
        #endregion
        /// <summary>
        /// Reverts a ticked checkbox when the player cannot pay for that requirement.
        /// </summary>
        private void UnCheckRequirement(Enumerations.RequirementType requirement){
            var gameObject = ContractRequirements.Find(x => x.name == "Requirement-" + requirement);
            var checkbox = gameObject.GetComponent<ContractItemElement>().ElementCheckBox.gameObject;
            checkbox.GetComponent<UIToggle>().value = false;
        }
        /// <summary>
        /// Disabling the collider stops further clicks, so a met requirement cannot be paid for or
        /// recorded twice.
        /// </summary>
        private void MarkOffRequirement(Enumerations.RequirementType requirement){
            var gameObject = ContractRequirements.Find(x => x.name == "Requirement-" + requirement);
            var checkbox = gameObject.GetComponent<ContractItemElement>().ElementCheckBox.gameObject;
            checkbox.GetComponent<Collider>().enabled = false;
            checkbox.GetComponent<UIToggle>().value = true;
        }
        /// <summary>
        /// Plays the sound and particle effects if present, then refreshes the contract list when
        /// that menu is showing. It closes the sub-menu, marks the contract Complete and saves it
        /// before paying out each reward.
        /// </summary>
        private void IssueReward(){
            #region Confetti
            if (ContractSparks) {
                ContractSparks.GetComponent<AudioSource>().Play();
                foreach (var particleSystemChild in ContractSparks.GetComponentsInChildren<ParticleSystem>())
                {
                    particleSystemChild.Play();
                }
            }
            #endregion
            #region Contract Menu Logic
            if (MenuController.CurrentMenu.Equals(MenuController.ContractMenu))
            {
                MenuController.ContractMenu.GetComponent<ContractMenuController>().RefreshContracts(_Contract);
            }
            MenuController.Instance.CloseSubMenu(MenuController.ContractSubMenu, false);
            _Contract.Status = Enumerations.ContractStatus.Complete;
            IOController.SaveContract(_Contract);
            #endregion
            #region Issue Rewards
            foreach (var reward in _Contract.Rewards)
            {
                // Credit and Reputation values are converted to numbers; Unlock passes the raw
                // string to the buy menu.
                switch (reward.Key)
                {
                    case Enumerations.RewardType.Credit:
                        MenuController.MainMenu.GetComponent<MainMenuController>().UpdateCredits(System.Convert.ToDouble(reward.Value));
                        break;
                    case Enumerations.RewardType.Reputation:
                        MenuController.MainMenu.GetComponent<MainMenuController>().UpdateReputation(System.Convert.ToDouble(reward.Value));
                        break;
                    case Enumerations.RewardType.Unlock:
                        MenuController.BuyMenu.GetComponent<BuyMenuController>().UnlockItem(reward.Value);
                        break;
                }
            }
            #endregion
        }
        #region Public Methods
        /// <summary>
        /// Wraps around the shared contract list. If _Contract is not found, FindIndex gives -1,
        /// which becomes 0, the first contract.
        /// </summary>
        public void NextContract(){
            var contracts = ContractMenuController.Contracts;
            int index = contracts.FindIndex(contract => contract == _Contract);
            index++;
            if (index > (contracts.Count - 1))
            {
                index = 0;
            }
            PopulateContractSubMenu(contracts[index]);
        }
        /// <summary>
        /// From index 0, or when _Contract is not found (-1), this jumps to the last contract.
        /// </summary>
        public void PreviousContract(){
            var contracts = ContractMenuController.Contracts;
            int index = contracts.FindIndex(contract => contract == _Contract);
            if (index <= 0)
            {
                index = (contracts.Count - 1);
            }
            else
            {
                index--;
            }
            PopulateContractSubMenu(contracts[index]);
        }
        public void PopulateContractSubMenu(Contract contract){
            _Contract = contract;
            ContractSubText.text                                    = contract.ContractDetails;
            ContractTypeIcon.spriteName                             = contract.ContractType + "ContractIcon";
            ContractLogo.spriteName                                 = contract.Logo + "InventoryLogo";
            if(ContractLogo.GetAtlasSprite() != null)
            {
                // A 256-wide atlas sprite is drawn square at 86x86; any other sprite is drawn
                // 344x86.
                int width = ContractLogo.GetAtlasSprite().width == 256 ? 86 : 344;
                ContractLogo.SetDimensions(width, 86);
            }
            // An expiration equal to a default DateTime counts as unset, so the label's parent is
            // hidden instead of showing that date.
            if (System.DateTime.Compare(contract.ExpirationDate, new System.DateTime()).Equals(0)){
                ContractSubMenuExpirationDateLabel.transform.parent.gameObject.SetActive(false);
            }
            else {
                ContractSubMenuExpirationDateLabel.transform.parent.gameObject.SetActive(true);
                ContractSubMenuExpirationDateLabel.text                      = contract.ExpirationDate.ToString();
            }
            #region Clear Labels
            // DestroyImmediate, rather than deferred Destroy, removes the old rows at once. The
            // childCount-based layout below then counts only the new rows.
            foreach (var g in ContractRequirements)
            {
                DestroyImmediate(g);
            }
            ContractRequirements.Clear();
            foreach (var g in ContractRewards)
            {
                DestroyImmediate(g);
            }
            ContractRewards.Clear();
            foreach (var g in ContractPenalties)
            {
                DestroyImmediate(g);
            }
            ContractPenalties.Clear();
            #endregion 
            #region Populate List
            foreach (var requirement in contract.Requirements)
            {
                GameObject gameObject = NGUITools.AddChild(ContractSubMenuRequirements, ContractElementPrefab);
                gameObject.name = "Requirement-" + requirement.Key;
                ContractRequirements.Add(gameObject);
                ContractItemElement itemElement = gameObject.GetComponent<ContractItemElement>();
                // Launch requirements take their icon from the value rather than the requirement
                // type.
                if(requirement.Key == Enumerations.RequirementType.Launch)
                {
                    itemElement.ElementIcon.spriteName = requirement.Value + "Icon";
                }
                else
                {
                    itemElement.ElementIcon.spriteName = requirement.Key + "Icon";
                }
                itemElement.ElementLabel.text = TruncMethods.TruncLargeNum(requirement.Value);
                // The click handler receives this row's key/value pair, so TryRequirementsBox
                // knows which requirement and amount were clicked.
                itemElement.ElementCheckBox.Add("onClick", this, "TryRequirementsBox", requirement);
                // childCount already includes the new row, so rows alternate left/right in pairs.
                // The first row gets count 1 and sits at (-70,-32), the second (70,-32), and the
                // third (-70,-64).
                int xPos = ContractSubMenuRequirements.transform.childCount % 2 != 0 ? -70 : 70;
                int yPos = (ContractSubMenuRequirements.transform.childCount + 1) / 2 * -32;
                gameObject.transform.localPosition = new Vector3(xPos, yPos);
            }
            // Requirements already met in earlier sessions are re-ticked and locked.
            foreach (var completed in contract.CompleteRequirements)
            {
                MarkOffRequirement(completed.Key);
            }
            foreach (var reward in contract.Rewards)
            {
                GameObject gameObject = NGUITools.AddChild(ContractSubMenuRewards, ContractElementPrefab);
                gameObject.name = "Reward-" + reward.Key;
                ContractRewards.Add(gameObject);
                ContractItemElement itemElement = gameObject.GetComponent<ContractItemElement>();
                itemElement.ElementIcon.spriteName = reward.Key + "Icon";
                itemElement.ElementLabel.text = TruncMethods.TruncLargeNum(reward.Value);
                itemElement.ElementCheckBox.gameObject.SetActive(false);
                int xPos = ContractSubMenuRewards.transform.childCount % 2 != 0 ? -67 : 67;
                int yPos = (ContractSubMenuRewards.transform.childCount + 1) / 2 * -32;
                gameObject.transform.localPosition = new Vector3(xPos, yPos);
            }
            foreach (var penalty in contract.Penalties)
            {
                GameObject gameObject = NGUITools.AddChild(ContractSubMenuPenalties, ContractElementPrefab);
                gameObject.name = "Penalty-" + penalty.Key;
                ContractPenalties.Add(gameObject);
                ContractItemElement itemElement = gameObject.GetComponent<ContractItemElement>();
                itemElement.ElementIcon.spriteName = penalty.Key + "Icon";
                itemElement.ElementLabel.text = TruncMethods.TruncLargeNum(penalty.Value);
                itemElement.ElementCheckBox.gameObject.SetActive(false);
                // Penalties alternate left/right but all sit on the single row at y = -32.
                int xPos = ContractSubMenuPenalties.transform.childCount % 2 != 0 ? -63 : 63;
                gameObject.transform.localPosition = new Vector3(xPos, -32);
            }
            #endregion
            // Scrolls the detail text back to the top for the newly shown contract.
            ContractDetailScrollBar.GetComponent<UIScrollBar>().value = 0;
            ContractDetailScrollView.GetComponent<UIScrollView>().ResetPosition();
        }
        /// <summary>
        /// If the player lacks enough RnD or credits, the toggle that the click just ticked is
        /// cleared. Otherwise the amount is deducted, the box is locked, and the requirement is
        /// recorded with the current time and saved. Time and Launch clicks change nothing here.
        /// </summary>
        public void TryRequirementsBox(KeyValuePair<Enumerations.RequirementType, string> requirement)
        {
            switch (requirement.Key)
            {
                case Enumerations.RequirementType.RnD:
                    double cost = double.Parse(requirement.Value);
                    if (IOController.Player.RnD < cost)
                    {
                        UnCheckRequirement(requirement.Key);
                    }
                    else
                    {
                        MenuController.MainMenu.GetComponent<MainMenuController>().UpdateRnD(-cost);
                        MarkOffRequirement(requirement.Key);
                        _Contract.CompleteRequirements.Add(requirement.Key, System.DateTime.Now);
                        IOController.SaveContract(_Contract);
                    }
                    break;
                case Enumerations.RequirementType.Credit:
                    double credits = double.Parse(requirement.Value);
                    if (IOController.Player.Credits < credits)
                    {
                        UnCheckRequirement(requirement.Key);
                    }
                    else
                    {
                        MenuController.MainMenu.GetComponent<MainMenuController>().UpdateCredits(-credits);
                        MarkOffRequirement(requirement.Key);
                        _Contract.CompleteRequirements.Add(requirement.Key, System.DateTime.Now);
                        IOController.SaveContract(_Contract);
                    }
                    break;
                case Enumerations.RequirementType.Time:
                    break;
                case Enumerations.RequirementType.Launch:
                    break;
            }
            // Checked after every click, including failed ones. Rewards fire once the completed
            // count equals the requirement count.
            if (_Contract.Requirements.Count == _Contract.CompleteRequirements.Count) IssueReward();
        }
        public void OpenLevelUpSubMenu(string technology)
        {
        }

        #endregion
    }
}
