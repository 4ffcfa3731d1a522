/// <summary>
/// Holds a monster id with pick-up and owned flags, set once by a constructor; the parameterless
/// one gives zero and false.
/// </summary>
public class SynergyMonsterData {
    public SynergyMonsterData() {
        this.MonsterId = 0;
        this.IsGachaPickUp = false;
        this.IsOwned = false;
    }

    public SynergyMonsterData(int _monsterId, bool _isGachaPickUp, bool _isOwned) {
        this.MonsterId = _monsterId;
        this.IsGachaPickUp = _isGachaPickUp;
        this.IsOwned = _isOwned;
    }

    public int MonsterId { get; private set; }

    public bool IsGachaPickUp { get; private set; }

    public bool IsOwned { get; private set; }
}
