namespace SpaceBall {

    using UnityEngine;
    using HutongGames.PlayMaker;

    /// <summary>
    /// Subscribable which sets a PlayMaker global bool from an attached
    /// component's Run function.
    /// </summary>
    public class SetGlobalBoolVariable : MonoBehaviour {

        /// <summary>
        /// The name of the global variable.
        /// </summary>
        [SerializeField]
        private string GlobalVariable;

        /// <summary>
        /// The subscribable function to get the bool value.
        /// </summary>
        [SerializeField]
        public AttachableBoolFunction GetFunction;


        /// <summary>
        /// Gets the value and sets the global variable.
        /// </summary>
        private void Start() {
            // This runs only once at Start, so later changes to Run's result are not copied.
            // GetFunction must be assigned and the named global bool must already exist.
            FsmVariables.GlobalVariables.FindFsmBool(GlobalVariable).Value = GetFunction.Run();
        }

    }

}
