/*
 * Tests time-collision checks for employee E001 against a store seeded with an md0018 record on
 * 2027-01-05 and an md0019 record from 0800 to 1800 on 2027-01-10. Each test adds
 * hr_tm_time_collision rows that pair a time event with the reference it is checked against and a
 * message type. The checks are then called either directly through ValidateTimeCollision or by
 * name through CheckValidationTM. The tests show that type E fails the check, type W asks for
 * confirmation unless forceAction is set, and an md type with no rule yields an error asking for
 * the parameter.
 */
using System.Collections.Generic;
using SoldeVex.ZentaRa.Extended.HR.PA.Validation;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using Xunit;

namespace ZentaRa.Extended.HR.PA.Validation.Tests
{
    public class TimeManagementTests : StoreTest
    {
        public TimeManagementTests()
        {
            ent.Add(new hr_md_emp_md0018 { emp_id = "E001", start_date = "20270105", end_date = "20270105" });
            ent.Add(new hr_md_emp_md0019 { emp_id = "E001", start_date = "20270110", end_date = "20270110", time_start = "0800", time_end = "1800" });
            // These rows mark empmd0019 and empmd0016 as TM for landscape "100", the value Params
            // always sends.
            ent.Add(new hr_cust_md_conf { landscape = "100", md_type = "empmd0019", app_cat = "TM" });
            ent.Add(new hr_cust_md_conf { landscape = "100", md_type = "empmd0016", app_cat = "TM" });
        }

        private string Collision(string date, string start, string end, PrePAValidation.CollisionType type)
        {
            // The same date is used for start and end, and only the message text is returned,
            // which is "OK" when nothing collides.
            return PrePAValidation.Instance.ValidateTimeCollision(ent, "", "E001", date, date, start, end, type).Message;
        }

        private Dictionary<string, object> Attendance(string date)
        {
            return Params("empmd0019", null, "emp_id", "E001", "start_date", date, "end_date", date, "time_start", "0800", "time_end", "1700");
        }

        [Fact]
        public void AttendanceOnAnAbsenceDayCollides()
        {
            ent.Add(new hr_tm_time_collision { time_event = "0019", reference_check = "0018", message_type = "E" });

            Assert.Equal("E# Attendance collision with absence", Collision("20270105", "0800", "1700", PrePAValidation.CollisionType.Attendance));
            Assert.Equal("OK", Collision("20270106", "0800", "1700", PrePAValidation.CollisionType.Attendance));
        }

        [Fact]
        public void OvertimeMustLieInsideAnAttendance()
        {
            // With no rule for 0016 yet, overtime on a day without any attendance still returns
            // OK.
            Assert.Equal("OK", Collision("20270111", "1700", "1800", PrePAValidation.CollisionType.Overtime));
            ent.Add(new hr_tm_time_collision { time_event = "0016", reference_check = "0019", message_type = "E" });

            // 1600–1700 lies inside the 0800–1800 attendance, while 1700–1900 runs past its 1800
            // end and so fails.
            Assert.Equal("OK", Collision("20270110", "1600", "1700", PrePAValidation.CollisionType.Overtime));
            Assert.Equal("E# Overtime does not intersect with Attendance", Collision("20270110", "1700", "1900", PrePAValidation.CollisionType.Overtime));
        }

        [Fact]
        public void TimeManagementErrorFailsTheCheck()
        {
            ent.Add(new hr_tm_time_collision { time_event = "0019", reference_check = "0018", message_type = "E" });

            var response = Check("CheckValidationTM", Attendance("20270105"));

            Assert.False(response.success);
            Assert.Equal("E", response.message.type);
            // The direct call's message carries an "E# " prefix, while the text in the response
            // lacks it.
            Assert.Equal("Attendance collision with absence", response.message.text);
            // The next day has no 0018 record, so no response is set.
            Assert.Null(Check("CheckValidationTM", Attendance("20270106")));
        }

        [Fact]
        public void TimeManagementWarningAsksForConfirmation()
        {
            ent.Add(new hr_tm_time_collision { time_event = "0019", reference_check = "0018", message_type = "W" });

            var response = Check("CheckValidationTM", Attendance("20270105"));
            Assert.Equal("W", response.message.type);
            // action "1" marks the warning as one that needs confirming.
            Assert.Equal("1", response.message.action);

            var forced = Attendance("20270105");
            forced["forceAction"] = true;
            // With forceAction true, the same colliding request returns no response.
            Assert.Null(Check("CheckValidationTM", forced));
        }

        [Fact]
        public void AnyOtherCollisionMessageIsAnError()
        {
            // empmd0016 is configured as TM, but this test adds no collision rule for it.
            var overtime = Params("empmd0016", null, "emp_id", "E001", "start_date", "20270105", "end_date", "20270105", "time_start", "1800", "time_end", "1900");

            var response = Check("CheckValidationTM", overtime);

            Assert.Equal("E", response.message.type);
            Assert.Equal("Please input Time Management Collision Parameter.", response.message.text);
        }

        [Fact]
        public void MdTypeWithoutTimeEventIsNotChecked()
        {
            ent.Add(new hr_cust_md_conf { landscape = "100", md_type = "empmd0020", app_cat = "TM" });
            ent.Add(new hr_tm_time_collision { time_event = "0019", reference_check = "0018", message_type = "E" });
            var attendance = Attendance("20270105");
            // The data still falls on the 0018 day and a 0019 rule exists, yet with mdType
            // empmd0020 the check sets no response.
            attendance["mdType"] = "empmd0020";

            Assert.Null(Check("CheckValidationTM", attendance));
        }
    }
}
