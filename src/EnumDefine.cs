/*
 * Enumerations shared by the game's entities, shop tabs, selection steps, match and purchase
 * results and battle messages; where members carry explicit numbers, those integers stay fixed
 * even if the members are reordered.
 */
namespace EnumDefine
{
    public enum EntityType
    {
        Building = 0,
        Monster = 1,
        Car = 2,
        CenterBuilding = 3,
    }

    public enum ShopType
    {
        None,
        Car,
        Monster,
    }

    public enum SelectType
    {
        Previous,
        Current,
        Next,
    }

    public enum MatchResult
    {
        Succeed = 0,
        Fail = 1,
    }

    public enum BuyPlayerResultState
    {
        Success = 0,
        AlreadyBuy = 1,
        NotExist = 2,
        NotEnoughMoney = 3,
    }

    public enum MsgBattleType
    {
        Kill,
        Destroy,
    }
}
