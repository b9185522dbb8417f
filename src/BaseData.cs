/// <summary>
/// Which table a row belongs to.
/// </summary>
public enum DataType
{
    PlayerData,
    EntityData,
}

/// <summary>
/// Base of a table row. InitData runs after the loader has filled the row's fields.
/// </summary>
public abstract class BaseData
{
    public abstract DataType dataType { get; }

    public virtual void InitData()
    {
    }
}
