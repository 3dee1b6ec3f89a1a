/// <summary>
/// Lists the nine kinds of animal; Bird is the default value 0.
/// </summary>
public enum AnimalType
{
    Bird,
    Cat,
    Chicken,
    Frog,
    Hedgehog,
    Monkey,
    Mouse,
    Rabbit,
    Penguin
}
