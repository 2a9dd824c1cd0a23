/*
 * Checks one employee's proposed overtime, attendance or absence entry against the records already
 * stored for overlapping dates, and returns a result whose Message carries the outcome. The
 * CollisionType picks one branch. Each branch queries the employee's date-ranged records through
 * the shared entity context, then reads a message type from hr_tm_time_collision keyed by a pair
 * of event codes. It returns at once with an "E#" or "W#" text when that type is E or W. Dates are
 * eight-character strings and times are four-character HHmm strings, and both are compared as
 * strings with CompareTo.
 */
using System;
using System.Collections.Generic;
using System.Data.Objects;
using System.Linq;
using System.Linq.Expressions;
using SoldeVex.Core.Utility.Implementations;
using SoldeVex.Core.Utility.Interfaces;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;

namespace SoldeVex.ZentaRa.Extended.HR.PA.Validation
{
    /// <summary>
    /// Class for PP Module Validation
    /// </summary>
    public partial class PrePAValidation
    {
        /// <summary>
        /// Function to Validate Time Collision
        /// </summary>
        /// <param name="ent">Data Source Instance</param>
        /// <param name="dayBeforeFlag">Day Before Flag</param>
        /// <param name="emp_id">Employee Id</param>
        /// <param name="keyDateStart">Key Date Start</param>
        /// <param name="keyDateEnd">Key Date End</param>
        /// <param name="time_start">Time Start</param>
        /// <param name="time_end">Time End</param>
        /// <param name="collType">Collision Type</param>
        /// <returns></returns>
        public SolreraResultBisnisModel ValidateTimeCollision(ZentaRaEntities ent, string dayBeforeFlag, string emp_id, string keyDateStart, string keyDateEnd, string time_start, string time_end, CollisionType collType)
        {
            // Result is set to True here and no branch changes it, so the outcome lives only in
            // Message: "OK", an "E#" or "W#" prefixed text, or the request to configure collision
            // parameters.
            IDateTimeInterface dateTimeImp = new DateTimeImplementation();
            SolreraResultBisnisModel resultBisnisModel = new SolreraResultBisnisModel();
            resultBisnisModel.Result = ResultType.True;

            string overtimeStart = string.Empty;
            string overtimeEnd = string.Empty;
            string startDate = string.Empty;
            string endDate = string.Empty;
            string WsType = string.Empty;
            string DayType = string.Empty;
            //Time Event Addition
            string otStart = string.Empty;
            string otEnd = string.Empty;
            string breakStart = string.Empty;
            string breakEnd = string.Empty;
            string DailyWh = string.Empty;

            // dailyStart and dailyEnd keep these initial values unless the day type is flagged
            // "work"; they are read later only under that same flag test, so these values never
            // reach a comparison.
            DateTime dailyStart = DateTime.Now;
            DateTime dailyEnd = DateTime.Now;
            // An empty flag means no day type was found; it then fails the "work" test at the end,
            // and the working-schedule check is skipped.
            string flag = "";

            if (collType == CollisionType.Overtime)
            {
                overtimeStart = time_start;
                overtimeEnd = time_end;
                // Overtime is anchored to keyDateStart: both startDate and endDate take it, and a
                // next-day end is handled only through dayBeforeFlag below.
                startDate = keyDateStart;
                endDate = keyDateStart;

                if (!string.IsNullOrEmpty(overtimeStart))
                {
                    // The schedule assignment whose start_date..end_date range contains the
                    // overtime date gives the schedule type. The chain continues only while each
                    // lookup finds a row: schedule type, then calendar day type for keyDateStart,
                    // then day type definition.
                    hr_md_emp_md0025 data = ent.hr_md_emp_md0025.Where(a => a.start_date.CompareTo(startDate) <= 0 && a.end_date.CompareTo(startDate) >= 0 && a.emp_id == emp_id).ToList().FirstOrDefault();
                    if (data != null){WsType = data.ws_type;}
                }


                if (!string.IsNullOrEmpty(WsType))
                {
                    hr_tm_workschedule_calender dataCal = ent.hr_tm_workschedule_calender.Where(a => a.workschedule_type == WsType && a.datespecified == keyDateStart).ToList().FirstOrDefault();
                    if (dataCal != null) { DayType = dataCal.day_type; }
                }

                if (!string.IsNullOrEmpty(DayType))
                {
                    hr_tm_day_type dataday = ent.hr_tm_day_type.Where(a => a.day_type == DayType).ToList().FirstOrDefault();
                    if (dataday != null)
                    {
                        flag = dataday.flag;
                        otStart = dataday.start_time;
                        otEnd = dataday.end_time;
                        breakStart = dataday.start_break;
                        breakEnd = dataday.end_break;
                        DailyWh = dataday.daily_wh;

                        // startDate is parsed to int and passed to SAPDateToDateTime, so it must
                        // be an all-digit date string. The day type's start_time and end_time are
                        // read as HHmm, so "0800" gives 08:00 on that date.
                        DateTime refDate = dateTimeImp.SAPDateToDateTime(Convert.ToInt32(startDate));

                        if (flag.ToLower() == "work")
                        {
                            dailyStart = new DateTime(refDate.Year, refDate.Month, refDate.Day, Convert.ToInt32(otStart.Substring(0, 2)), Convert.ToInt32(otStart.Substring(2, 2)), 0);
                            dailyEnd = new DateTime(refDate.Year, refDate.Month, refDate.Day, Convert.ToInt32(otEnd.Substring(0, 2)), Convert.ToInt32(otEnd.Substring(2, 2)), 0);
                        }
                    }
                }

                // The overtime window is built the same way from time_start and time_end; both
                // need at least four digits or Substring or Convert throws. For example,
                // time_start "1830" gives 18:30 on keyDateStart.
                DateTime refStart = dateTimeImp.SAPDateToDateTime(Convert.ToInt32(startDate));
                int startHour = Convert.ToInt32(overtimeStart.Substring(0, 2));
                int startMinute = Convert.ToInt32(overtimeStart.Substring(2, 2));
                DateTime timeStart = new DateTime(refStart.Year, refStart.Month, refStart.Day, startHour, startMinute, 0);

                DateTime refEnd = dateTimeImp.SAPDateToDateTime(Convert.ToInt32(endDate));
                int endHour = Convert.ToInt32(overtimeEnd.Substring(0, 2));
                int endMinute = Convert.ToInt32(overtimeEnd.Substring(2, 2));
                DateTime timeEnd = new DateTime(refEnd.Year, refEnd.Month, refEnd.Day, endHour, endMinute, 0);

                //Add 1 day if Overtime is day before Flag  
                if (dayBeforeFlag == "1")
                {
                    // With dayBeforeFlag "1" the end moves to the next day, so 2200 to 0200
                    // becomes 22:00 to 02:00 the next morning. keyDateEnd is rewritten to that
                    // next day's eight-character string so the later string comparisons use the
                    // shifted date. Any other flag value keeps the caller's keyDateEnd.
                    timeEnd = timeEnd.AddDays(1);
                    keyDateEnd = Converter.DatetimeToDateStrDB8(timeEnd); //Converting to DateStrDB8 because old code is in string format
                }

                double total = timeEnd.Subtract(timeStart).TotalHours;
                double wh = 0;
                if (!string.IsNullOrEmpty(DailyWh))
                {
                    wh = Convert.ToDouble(DailyWh);
                }

                // Rows of hr_md_emp_md0018 whose date range contains keyDateStart or keyDateEnd
                // count as an absence collision. A row lying strictly between the two dates
                // without covering either one is not matched.
                IQueryable<hr_md_emp_md0018> ex1 = from a in ent.hr_md_emp_md0018 where a.emp_id == emp_id && ((a.start_date.CompareTo(keyDateStart) <= 0 && a.end_date.CompareTo(keyDateStart) >= 0) || (a.start_date.CompareTo(keyDateEnd) <= 0 && a.end_date.CompareTo(keyDateEnd) >= 0)) select a;

                string mType = (from a in ent.hr_tm_time_collision where a.time_event == "0016" && a.reference_check == "0018" select a.message_type).FirstOrDefault();
                if (ex1.Count() > 0)
                {
                    // A match with no configured message type for the pair 0016/0018 stops
                    // validation with a configuration request. A type other than E or W lets
                    // processing continue without setting Message.
                    if (mType == null)
                    {
                        resultBisnisModel.Message = "Please input Time Management Collision Parameter.";
                        return resultBisnisModel;
                    }
                    if (mType == "E")
                    {
                        resultBisnisModel.Message = "E# Overtime collision with Absence";
                        return resultBisnisModel;
                    }
                    if (mType == "W")
                    {
                        resultBisnisModel.Message = "W# Overtime collision with Absence";
                        return resultBisnisModel;
                    }
                }
                else
                {
                    resultBisnisModel.Message = "OK";
                }

                //Code for getting collided Attendance
                IQueryable<hr_md_emp_md0019> ex = from a in ent.hr_md_emp_md0019 where a.emp_id == emp_id && a.start_date.CompareTo(keyDateStart) <= 0 && a.end_date.CompareTo(keyDateStart) >= 0 select a;
                // Attendance rows are only those whose range contains keyDateStart; keyDateEnd is
                // not used in this query.
                List<hr_md_emp_md0019> exlist = ex.ToList();

                List<hr_md_emp_md0019> attendances = new List<hr_md_emp_md0019>();
                foreach (hr_md_emp_md0019 ab in exlist)
                {
                    // New objects are filled from each row, so the end-date adjustment below
                    // changes only the copies and leaves the loaded rows unchanged.
                    hr_md_emp_md0019 newData = new hr_md_emp_md0019();
                    newData.start_date = ab.start_date;
                    newData.end_date = ab.end_date;
                    newData.time_start = ab.time_start;
                    newData.time_end = ab.time_end;

                    // A start time not earlier than the end time is taken as a shift crossing
                    // midnight. "2200" to "0600" has start >= end, so end_date becomes the
                    // following day. Equal times, such as "0800" to "0800", take the same path.
                    if ((ab.time_start.CompareTo(ab.time_end) < 0) == false)
                    {
                        DateTime dd = Converter.DateStrDB14ToDatetime(ab.end_date + ab.time_end + "00").AddDays(1);
                        newData.end_date = Converter.DatetimeToDateStrDB8(dd);
                    }
                    attendances.Add(newData);
                }

                IQueryable<hr_md_emp_md0025> exx1 = from a in ent.hr_md_emp_md0025 where a.emp_id == emp_id && (a.start_date.CompareTo(keyDateStart) <= 0 && a.end_date.CompareTo(keyDateStart) >= 0) select a;

                // ToList makes the following query run in memory over the assignment rows, issuing
                // calendar and day type queries for each row. The first day type end time found
                // for keyDateStart becomes wsEndTime, or null when none exists.
                List<hr_md_emp_md0025> exx = exx1.ToList();

                //Select Employee Work Schedule End Time
                string wsEndTime = (from b in exx
                                    let c = from cc in ent.hr_tm_workschedule_calender where b.ws_type == cc.workschedule_type select cc
                                    from d in c
                                    let e = from dd in ent.hr_tm_day_type where d.day_type == dd.day_type select dd
                                    from f in e
                                    where d.datespecified == keyDateStart
                                    select f.end_time).FirstOrDefault();

                //Select Earliest Attendance Start Date + Time
                string attStartTime = attendances.OrderBy(x => x.start_date).ThenBy(x => x.time_start).Select(x => x.start_date + x.time_start).FirstOrDefault();

                //Select Latest Attendance End Date + Time
                string attEndTime = attendances.OrderByDescending(x => x.end_date).ThenByDescending(x => x.time_end).Select(x => x.end_date + x.time_end).FirstOrDefault();

                // The earliest start and latest end above are date-plus-time strings, such as
                // end_date followed by "2030". The message type for the pair 0016/0019 decides
                // whether a failed attendance check stops validation.
                string attType = (from a in ent.hr_tm_time_collision where a.time_event == "0016" && a.reference_check == "0019" select a.message_type).FirstOrDefault();

                // This check fails when there is no attendance, when the schedule end on
                // keyDateStart is later than the overtime start, or when the latest attendance end
                // is earlier than the overtime end. For example, with date D, schedule end "1700",
                // overtime 1800 to 2000, and attendance ending D2030, the check passes: "D1700" is
                // not after "D1800", and "D2030" is not before "D2000". A null wsEndTime leaves
                // just keyDateStart, which sorts before any longer string with that prefix, so
                // that test never fires.
                if ((attStartTime == null || attEndTime == null) || ((keyDateStart + wsEndTime).CompareTo(keyDateStart + time_start) > 0) || attEndTime.CompareTo(keyDateEnd + time_end) < 0)
                {
                    if (attType == "E")
                    {
                        resultBisnisModel.Message = "E# Overtime does not intersect with Attendance";
                        return resultBisnisModel;
                    }
                    if (attType == "W")
                    {
                        resultBisnisModel.Message = "W# Overtime does not intersect with Attendance";
                        return resultBisnisModel;
                    }
                }

                // The latest attendance end must reach both the overtime start and the overtime
                // end for Message to become "OK". Otherwise a configured E or W type stops
                // validation, and any other type lets processing continue.
                if (attEndTime != null && attEndTime.CompareTo(keyDateStart + time_start) >= 0 && attEndTime.CompareTo(keyDateEnd + time_end) >= 0)
                {
                    resultBisnisModel.Message = "OK";
                }
                else
                {
                    if (attType == "E")
                    {
                        resultBisnisModel.Message = "E# Overtime does not intersect with Attendance";
                        return resultBisnisModel;
                    }
                    if (attType == "W")
                    {
                        resultBisnisModel.Message = "W# Overtime does not intersect with Attendance";
                        return resultBisnisModel;
                    }
                }
                // The overtime is checked against scheduled hours only on a day whose type is
                // flagged "work". Non-work days, and dates where any lookup found no row, end as
                // "OK".
                if (flag.ToLower() == "work")
                {
                    // Each DateTime becomes a 14-digit number through DatetimeToDateStrDB14 so the
                    // values compare numerically. A collision means either overtime endpoint lies
                    // inside dailyStart..dailyEnd, bounds included. With a 0800-1700 schedule,
                    // overtime from 1700 to 1900 collides, while 1701 to 1900 does not.
                    if((Convert.ToInt64(dateTimeImp.DatetimeToDateStrDB14(dailyStart)) <= Convert.ToInt64(dateTimeImp.DatetimeToDateStrDB14(timeStart)) && Convert.ToInt64(dateTimeImp.DatetimeToDateStrDB14(dailyEnd)) >= Convert.ToInt64(dateTimeImp.DatetimeToDateStrDB14(timeStart)))
                        || (Convert.ToInt64(dateTimeImp.DatetimeToDateStrDB14(dailyStart)) <= Convert.ToInt64(dateTimeImp.DatetimeToDateStrDB14(timeEnd)) && Convert.ToInt64(dateTimeImp.DatetimeToDateStrDB14(dailyEnd)) >= Convert.ToInt64(dateTimeImp.DatetimeToDateStrDB14(timeEnd))))
                    {
                        // The message type is read with the same 0016/0018 pair as the absence
                        // check above, so one setting grades both collisions.
                        string type = (from a in ent.hr_tm_time_collision where a.time_event == "0016" && a.reference_check == "0018" select a.message_type).FirstOrDefault();

                        if (type == "E")
                        {
                            resultBisnisModel.Message = "E# Overtime  collision with Working Schedule";
                            return resultBisnisModel;
                        }
                        if (type == "W")
                        {
                            resultBisnisModel.Message = "W# Overtime  collision with Working Schedule";
                            return resultBisnisModel;
                        }
                    }
                    else
                    {
                        resultBisnisModel.Message = "OK";
                    }

                }
                else
                {
                    resultBisnisModel.Message = "OK";
                }
            }

            // Rows of hr_md_emp_md0018 whose range contains keyDateStart or keyDateEnd count as a
            // collision, graded by the 0019/0018 message type; no match sets "OK".
            if (collType == CollisionType.Attendance)
            {
                IQueryable<hr_md_emp_md0018> ex1 = from a in ent.hr_md_emp_md0018 where a.emp_id == emp_id && ((a.start_date.CompareTo(keyDateStart) <= 0 && a.end_date.CompareTo(keyDateStart) >= 0) || (a.start_date.CompareTo(keyDateEnd) <= 0 && a.end_date.CompareTo(keyDateEnd) >= 0)) select a;

                string aType = (from a in ent.hr_tm_time_collision where a.time_event == "0019" && a.reference_check == "0018" select a.message_type).FirstOrDefault();
                if (ex1.Count() > 0)
                {
                    if (aType == "E")
                    {
                        resultBisnisModel.Message = "E# Attendance collision with absence";
                        return resultBisnisModel;
                    }
                    if (aType == "W")
                    {
                        resultBisnisModel.Message = "W# Attendance collision with absence";
                        return resultBisnisModel;
                    }
                }
                else
                {
                    resultBisnisModel.Message = "OK";
                }

            }

            if (collType == CollisionType.Absence)
            {
                // Two checks run in order: first against hr_md_emp_md0019 with the pair 0018/0019,
                // then against hr_md_emp_md0016 with the pair 0018/0016, and both use attendance
                // collision text. A match graded neither E nor W leaves Message as it was, so the
                // second check's "OK" can follow it.
                IQueryable<hr_md_emp_md0019> ex = from a in ent.hr_md_emp_md0019 where a.emp_id == emp_id && ((a.start_date.CompareTo(keyDateStart) <= 0 && a.end_date.CompareTo(keyDateStart) >= 0) || (a.start_date.CompareTo(keyDateEnd) <= 0 && a.end_date.CompareTo(keyDateEnd) >= 0)) select a;
                string mType = (from a in ent.hr_tm_time_collision where a.time_event == "0018" && a.reference_check == "0019" select a.message_type).FirstOrDefault();
                if (ex.Count() > 0)
                {
                    if (mType == "E")
                    {
                        resultBisnisModel.Message = "E# Absence collision with attendance";
                        return resultBisnisModel;
                    }
                    if (mType == "W")
                    {
                        resultBisnisModel.Message = "W# Absence collision with attendance";
                        return resultBisnisModel;
                    }
                }
                else
                {
                    resultBisnisModel.Message = "OK";
                }

                IQueryable<hr_md_emp_md0016> exx = from a in ent.hr_md_emp_md0016 where a.emp_id == emp_id && ((a.start_date.CompareTo(keyDateStart) <= 0 && a.end_date.CompareTo(keyDateStart) >= 0) || (a.start_date.CompareTo(keyDateEnd) <= 0 && a.end_date.CompareTo(keyDateEnd) >= 0)) select a;
                string attType = (from a in ent.hr_tm_time_collision where a.time_event == "0018" && a.reference_check == "0016" select a.message_type).FirstOrDefault();
                if (exx.Count() > 0)
                {
                    if (attType == "E")
                    {
                        resultBisnisModel.Message = "E# Absence collision with attendance";
                        return resultBisnisModel;
                    }

                    if (attType == "W")
                    {
                        resultBisnisModel.Message = "W# Absence collision with attendance";
                        return resultBisnisModel;
                    }
                }
                else
                {
                    resultBisnisModel.Message = "OK";
                }
            }

            // Reached when no check returned early. Message is then "OK", unset when collType
            // matches no branch, or left from the last step that set it.
            return resultBisnisModel;
        }
    }
}
