namespace SpaceBall {

    using UnityEngine;
    using HutongGames.PlayMaker;

    /// <summary>
    /// Subscribable which sets a PlayMaker global string from an attached
    /// component's Run function.
    /// </summary>
    public class SetGlobalStringVariable : MonoBehaviour {

        /// <summary>
        /// The name of the global variable.
        /// </summary>
        [SerializeField]
        private string GlobalVariable;

        /// <summary>
        /// The subscribable function to get the string value.
        /// </summary>
        [SerializeField]
        public AttachableStringFunction GetFunction;


        /// <summary>
        /// Gets the value and sets the global variable.
        /// </summary>
        private void Start() {
            // This runs only once at Start, so later changes to Run's result are not copied.
            // GetFunction must be assigned and the named global string must already exist.
            FsmVariables.GlobalVariables.FindFsmString(GlobalVariable).Value = GetFunction.Run();
        }

    }

}
