using KBEngine;

/// <summary>
/// A building entity of the server (the center building). Its HP change is handed to KBEManager as
/// an out-event with the handler's arguments, as Avatar does.
/// </summary>
public class Building : Entity
{
    public int Hp;

    public void set_Hp()
    {
        KBEngine.Event.fireOut("set_hp", this, Hp);
    }
}
