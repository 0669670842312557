namespace SpaceBall {

    /// <summary>
    /// A subscribable component that can be used to get the user's username.
    /// </summary>
    public class GetUsername : AttachableStringFunction {


        /// <summary>
        /// Returns a string of the user's name.
        /// </summary>
        public override string Run() {
            // With no player signed in, the fixed default name is returned; otherwise the player's
            // Id serves as the name.
            if (BrilaRia.IOController.Player == null) {
                return "Spaceballer";
            } else {
                return BrilaRia.IOController.Player.Id;
            }
        }

    }

}
