namespace RalveBex.Game
{
    public enum THEMETYPE
    {
        DEFAULT = Common.THEMEID_DEFAULT,
        CAT = Common.THEMEID_CIRCUS
    }
}
