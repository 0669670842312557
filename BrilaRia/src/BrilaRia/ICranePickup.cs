namespace BrilaRia
{
    /// <summary>
    /// Marks cargo the crane hook may grab. CraneController sends PickedUp when it grabs the
    /// object and Dropped when it lets go.
    /// </summary>
    public interface ICranePickup
    {
        void PickedUp();

        void Dropped();
    }
}
