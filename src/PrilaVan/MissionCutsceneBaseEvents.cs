/*
 * Covers toggleable mission map objects, the final result of a whole mission, and the states it
 * goes through, including sub-mission start and end.
 */
using PrilaVan;

namespace PrilaVan
{
    public interface IMissionMapObject
    {
        void Activate();
        void Deactivate();
    }

    public enum WholeResult
    {
        None,
        Cancel,
        Fail,
        Complete
    }

    public enum WholeState
    {
        None,
        Begin,
        Start,
        StartSubMission,
        EndSubMission,
        Restart,
        WaitEnd,
        End
    }
}
