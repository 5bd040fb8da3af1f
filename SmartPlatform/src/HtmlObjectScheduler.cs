/*
 * Draws a month calendar grid for the scheduler. The grid starts on the first day of the week that
 * contains the first day of the current month in the chosen calendar type. It then lays out 7
 * cells per row for 5 or 6 rows, advancing one day per cell. Each cell is classed for the week's
 * last day, days outside the month, the selected day and today, and holds a span with the day
 * number, titled with the full date.
 */
using System;

public class HtmlObjectScheduler : OrganismElement
{
    public HtmlObjectScheduler()
    {
        _Id = (int)OrganismType.ObjectScheduler;
        _Name = OrganismType.ObjectScheduler.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/Custom.png";
        _Actions = new string[] { "edit", "delete", "save", "cancel" };
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using HtmlTag xSchedule = new(Item.Id.ToString(), "schedule", "");
        xSchedule.Class.Append("sp-schedule");
        CalendarType Clt = User.CalendarType(RunOption);

        if (BaseDetail["CalendarType"] != null)
        {
            // A calendar type in the detail replaces the user's calendar type for the grid start,
            // row count, month and weekend checks.
            Clt = Application.GetCalendarType(BaseDetail["CalendarType"].ToString());
        }

        DateTime CurrentDate = DateTime.Now;
        // SelectDate is also the current moment, so the selected and today classes land on the
        // same cell.
        DateTime SelectDate = DateTime.Now;
        DateTime TempDate = AdvDate.FirstWeek(AdvDate.FirstMonth(Clt, DateTime.Now), AdvDate.FirstDayOfWeek(Clt));

        int Rows = 5;
        // A sixth row is used when the day 35 days after the grid start is still within the month.
        // If the 1st falls 6 days after the start of a 31-day month, start+35 is day 30, which
        // needs 6 rows. If the 1st falls 2 days after the start, start+35 is day 34, so 5 rows are
        // enough.
        if (TempDate.AddDays(35) <= AdvDate.LastMonth(Clt, CurrentDate))
        {
            Rows = 6;
        }

        for (int I = 0; I < Rows; I++)
        {
            for (int J = 0; J < 7; J++)
            {
                HtmlTag xDay = xSchedule.Add(Item.Id.ToString(), "div");
                xDay.Class.Append("sp-schedule-day");
                // Only the calendar type's last day of the week gets the holiday class.
                if (TempDate.DayOfWeek == AdvDate.LastDayOfWeek(Clt))
                {
                    xDay.Class.Append("sp-schedule-holiday");
                }
                // Months are compared in the calendar type, so leading and trailing days from
                // adjacent months are marked inactive.
                if (AdvDate.Month(Clt, TempDate) != AdvDate.Month(Clt, CurrentDate))
                {
                    xDay.Class.Append("sp-schedule-InActive");
                }

                if (TempDate.Date == SelectDate.Date)
                {
                    xDay.Class.Append("sp-schedule-selected");
                }
                if (TempDate.Date == DateTime.Now.Date)
                {
                    xDay.Class.Append("sp-schedule-today");
                }
                xDay.AddAttribute("ultra-day", "true");

                HtmlTag xLink = xDay.Add(Item.Id.ToString(), "span");
                xLink.AddAttribute("title", AdvDate.ToString(User.Zone, Clt, TempDate, false));
                xLink.InnerHtml.Append(AdvDate.ToString(User, RunOption, Clt, TempDate, "dd"));

                TempDate = TempDate.AddDays(1);
            }
        }

        return new ActionResult(xSchedule.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
    }

    public override JsonList Options()
    {
        return null;
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }

    /// <summary>
    /// Setting always returns the localized error title.
    /// </summary>
    internal ActionResult Setting(AdvUser user, RunOption runOption, UltraObjectAdvance ultraObjectAdvance, Parameters baseDetail)
    {
        return new ActionResult(user.Title(Titles.Error));
    }
}
