/// <summary>
/// Movement control with an init call, per-update data, a target and an active flag.
/// </summary>
public interface IUserMoveControl<T, T2>
{
	void Init();
    void MoveUpdate(T2 data);

    void SetTarget(T target);

    bool Active { get; set; }
}
