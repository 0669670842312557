namespace SpaceBall {

    /// <summary>
    /// A subscribable component used to determine whether the application concerns Spaceball.
    /// </summary>
    public class GetSpaceballGame : AttachableBoolFunction {


        /// <summary>
        /// Returns true if the code will execute while the Spaceball app is running.
        /// </summary>
        public override bool Run() {
            // Always true: having this component attached is enough to mark the app as Spaceball.
            return true;
        }

    }

}
