/*
 * Renders an Html template through ShortCodes.Compile at chosen points while a data set is emitted
 * row by row. The base Compile returns an Ok result and adds nothing. The Empty variant pads data
 * that is shorter than a set count with filler copies. The Before and After variants emit a header
 * or footer at page boundaries, with Page and PageCount values. Both keep a FirstPage flag that is
 * only ever cleared, so an instance expects rows in rising Index order and switches at most once
 * from a FirstCount-sized first page to RowCount-sized later pages.
 */
using System;
using System.Data;


public abstract class UltraEvent : Disposable {

#region == Compile ==
  public virtual ActionResult Compile(AdvUser User, RunOption RunOption, AdvData Data, AdvDataRow DataRow, JsonList BaseDetail) {
    ActionResult Result = new ActionResult(ResultType.Ok);

    return Result;
  }
#endregion
}

public class UltraEventEmpty : UltraEvent {
  public int DataCount;
  public String Html;

#region == Compile ==
  public override ActionResult Compile(AdvUser User, RunOption RunOption, AdvData Data, AdvDataRow DataRow, JsonList BaseDetail) {
    ActionResult Result = new ActionResult(ResultType.Ok);

    // The number of copies is DataCount minus Data.Count: with DataCount 5 and 3 rows, Html is
    // compiled twice with a null row. If the data already reaches DataCount, nothing is appended.
    if (DataCount > Data.Count) {
      for (int Index = Data.Count; Index < DataCount; Index++) {
        Result.Append(ShortCodes.Compile(User, RunOption, Html, null, BaseDetail));
      }
    }

    return Result;
  }
#endregion

#region == Dispoze ==
  protected override void Dispose(Boolean disposing) {
    if (!disposed) {
      disposed = true;
    }
    base.Dispose(true);
  }
#endregion
}

public class UltraEventBefore : UltraEvent {
  public bool FirstPage = true;
  public int RowCount;
  public int FirstCount;
  public String Html;

#region == Compile ==
  public override ActionResult Compile(AdvUser User, RunOption RunOption, AdvData Data, AdvDataRow DataRow, JsonList BaseDetail) {
    ActionResult Result;

    // Row 0 skips this branch because Index > 0 fails. With FirstCount 10 and RowCount 20, row 10
    // fires here, clears FirstPage and gets Page ceil(10/20)=1. FirstCount must be nonzero for the
    // modulo.
    if (FirstPage && DataRow.Index > 0 && DataRow.Index % FirstCount == 0) {
      using (JsonList Json = new JsonArray(BaseDetail)) {
        FirstPage = false;

        // PageCount is the total row count over RowCount, rounded up: DataCount 45 with RowCount
        // 20 gives 3.
        int dataCount = Convert.ToInt32(Math.Ceiling(Data.DataCount / Convert.ToSingle(RowCount)));
        int currPage = Convert.ToInt32(Math.Ceiling(DataRow.Index / Convert.ToSingle(RowCount)));

        Json.AddReplace("Page", currPage.ToString());
        Json.Add("PageCount", dataCount);

        Result = new ActionResult(ShortCodes.Compile(User, RunOption, Html, DataRow, Json));
      }
    } else if (DataRow.Index == 0 || (!FirstPage && (DataRow.Index - FirstCount) % RowCount == 0)) {
      // Situates Before
      using (JsonList Json = new JsonArray(BaseDetail)) {
        // Later breaks count from FirstCount: row 30 gives (30-10)%20 = 0 and Page ceil(30/20)=2,
        // while row 0 gets Page 0.
        int dataCount = Convert.ToInt32(Math.Ceiling(Data.DataCount / Convert.ToSingle(RowCount)));
        int currPage = Convert.ToInt32(Math.Ceiling(DataRow.Index / Convert.ToSingle(RowCount)));

        Json.AddReplace("Page", currPage.ToString());
        Json.Add("PageCount", dataCount);

        Result = new ActionResult(ShortCodes.Compile(User, RunOption, Html, DataRow, Json));
      }
    } else {
      // Rows that are not on a boundary yield null rather than a result.
      return null;
    }

    return Result;
  }
#endregion

#region == Dispoze ==
  protected override void Dispose(Boolean disposing) {
    if (!disposed) {
      disposed = true;
    }
    base.Dispose(true);
  }
#endregion
}

public class UltraEventAfter : UltraEvent {
  public bool FirstPage = true;
  public int RowCount;
  public int FirstCount;
  public String Html;

#region == Compile ==
  public override ActionResult Compile(AdvUser User, RunOption RunOption, AdvData Data, AdvDataRow DataRow, JsonList BaseDetail) {
    ActionResult Result;

    // Fires on the last row of the first page: with FirstCount 10, row 9 gives (9-10+1)%10 = 0,
    // clears FirstPage and gets Page ceil(9/20)=1.
    if (FirstPage && DataRow.Index > 0 && (DataRow.Index - FirstCount + 1) % FirstCount == 0) {
      using (JsonList Json = new JsonArray(BaseDetail)) {
        FirstPage = false;

        int dataCount = Convert.ToInt32(Math.Ceiling(Data.DataCount / Convert.ToSingle(RowCount)));
        int currPage = Convert.ToInt32(Math.Ceiling(DataRow.Index / Convert.ToSingle(RowCount)));

        Json.AddReplace("Page", currPage.ToString());
        Json.Add("PageCount", dataCount);

        Result = new ActionResult(ShortCodes.Compile(User, RunOption, Html, DataRow, Json));
      }
    } else if (!FirstPage && DataRow.Index > 0 && (DataRow.Index - FirstCount + 1) % RowCount == 0) {
      // Situates After
      using (JsonList Json = new JsonArray(BaseDetail)) {
        // Later footers fall every RowCount rows: row 29 gives (29-10+1)%20 = 0 and Page
        // ceil(29/20)=2.
        int dataCount = Convert.ToInt32(Math.Ceiling(Data.DataCount / Convert.ToSingle(RowCount)));
        int currPage = Convert.ToInt32(Math.Ceiling(DataRow.Index / Convert.ToSingle(RowCount)));

        Json.AddReplace("Page", currPage.ToString());
        Json.Add("PageCount", dataCount);

        Result = new ActionResult(ShortCodes.Compile(User, RunOption, Html, DataRow, Json));
      }
    } else {
      // Rows with no footer yield null.
      return null;
    }

    return Result;
  }
#endregion

#region == Dispoze ==
  /// <summary>
  /// Marks the instance as disposed and leaves the rest of the cleanup to Disposable.
  /// </summary>
  protected override void Dispose(Boolean disposing) {
    if (!disposed) {
      disposed = true;
    }
    base.Dispose(true);
  }
#endregion
}
