/// <summary>
/// Lists the needs an animal can have; None is the default value.
/// </summary>
public enum AnimalNeed
{
    None,
    Hungry,
    Thirsty,
    Dirty,
    Injured,
    Exercise
}
