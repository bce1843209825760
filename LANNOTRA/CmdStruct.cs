using System.Collections;
using System.Collections.Generic;

namespace LANNOTRA
{
  /// <summary>
  /// A typed wrapper over CollectionBase that stores only ServiceCmd items.
  /// </summary>
  public class CmdStruct : CollectionBase
  {
    public int Add(ServiceCmd cmd)
    {
      List.Add(cmd);
      // Returns the count after adding, so the new item's index is the result minus one.
      return Count;
    }
    /// <summary>
    /// remove a specified object by index
    /// </summary>
    /// <param name="index">item index</param>
    /// <returns>remain count</returns>
    public int RemoveAt(int index)
    {
      // index validation
      if (index < 0 || index >= Count)
        return -1;

      // An index out of range returns -1 instead of throwing; otherwise the count after removal is
      // returned.
      List.RemoveAt(index);
      return Count;
    }

    /// <summary>
    /// return the indexer instance of this collection
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public ServiceCmd this[int index]
    {
      get
      {
        // The cast fails if a non-ServiceCmd object was put in through the untyped IList.
        return (ServiceCmd)List[index];
      }
      set
      {
        List[index] = value;
      }
    }
  }
}
