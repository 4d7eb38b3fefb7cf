public enum ComponentType
{
    X,
    Y,
    Z,
}
