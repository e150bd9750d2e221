/// <summary>
/// Enum of three members, valued 0, 1 and 2 in declared order.
/// </summary>
public enum Sports
{
    平移,
    转动,
    倒下站立
}
