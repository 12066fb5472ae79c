/*
 * Holds a single process-wide, mutable default conjunction, initially Or.
 */
namespace PrinoVex.ISearch
{
    public static class Common
    {
        public static ISearch.Conjuntions globalConjunction = ISearch.Conjuntions.Or;
    }
}
