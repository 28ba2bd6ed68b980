/*
 * Binds the generic XML loader to Result, with no members of its own.
 */
namespace Torrinex.AF.Serialize.XItem
{
    public class Results_Loader : GLoader<Result>
    {
    }
}
