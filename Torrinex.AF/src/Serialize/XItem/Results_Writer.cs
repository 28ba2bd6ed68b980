/*
 * Binds the generic XML writer to Result, with no members of its own.
 */
namespace Torrinex.AF.Serialize.XItem
{
    public class Results_Writer : GWriter<Result>
    {
    }
}
