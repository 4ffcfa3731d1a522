/// <summary>
/// Pairs an event type with a mission id; both are fixed at construction and default to zero.
/// </summary>
public class MissionNotification {
    public MissionNotification() {
        this.eventType = 0;
        this.missionId = 0;
    }

    public MissionNotification(int _eventType, int _missionId) {
        this.eventType = _eventType;
        this.missionId = _missionId;
    }

    public int eventType { get; private set; }

    public int missionId { get; private set; }
}
