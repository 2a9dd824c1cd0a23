// Stand-in for the ZentaRa product: its data context, kept in memory. Every ZentaRaEntities opens the
// same store, as each would open the same database; the entity classes hold only the columns that src/ uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SoldeVex.ZentaRa.Product.Core.DataComponent
{
    /// <summary>
    /// In-memory data context: every instance reads and writes one static store keyed by entity
    /// type, so rows added through one ZentaRaEntities are seen by every other, including those the
    /// checks create themselves. A type's list is made on first access. Rows stay in the store
    /// across instances until Clear is called. SaveChanges does nothing because the store holds the
    /// row objects themselves.
    /// </summary>
    public class ZentaRaEntities
    {
        /// <summary>
        /// Static, so it lives for the whole process and is shared by every instance and every
        /// test.
        /// </summary>
        private static readonly Dictionary<Type, IList> store = new Dictionary<Type, IList>();

        private static List<T> Rows<T>()
        {
            lock (store)
            {
                IList rows;
                if (!store.TryGetValue(typeof(T), out rows))
                {
                    rows = new List<T>();
                    store[typeof(T)] = rows;
                }
                return (List<T>)rows;
            }
        }

        public void Add<T>(T row)
        {
            Rows<T>().Add(row);
        }

        public void Clear()
        {
            lock (store)
            {
                store.Clear();
            }
        }

        /// <summary>Rows are held by reference, so a change made to one is already in the store.</summary>
        public void SaveChanges()
        {
        }

        /// <summary>
        /// Each property wraps the live list, so rows added after the query object is taken still
        /// appear when it is enumerated.
        /// </summary>
        public IQueryable<base_cust_field_structure> base_cust_field_structure { get { return Rows<base_cust_field_structure>().AsQueryable(); } }
        public IQueryable<base_cust_parameter> base_cust_parameter { get { return Rows<base_cust_parameter>().AsQueryable(); } }
        public IQueryable<base_cust_ref_emp_office> base_cust_ref_emp_office { get { return Rows<base_cust_ref_emp_office>().AsQueryable(); } }
        public IQueryable<base_cust_ref_emp_status> base_cust_ref_emp_status { get { return Rows<base_cust_ref_emp_status>().AsQueryable(); } }
        public IQueryable<base_cust_ref_mov_type> base_cust_ref_mov_type { get { return Rows<base_cust_ref_mov_type>().AsQueryable(); } }
        public IQueryable<base_sys_user> base_sys_user { get { return Rows<base_sys_user>().AsQueryable(); } }
        public IQueryable<hr_cust_md_conf> hr_cust_md_conf { get { return Rows<hr_cust_md_conf>().AsQueryable(); } }
        public IQueryable<hr_md_app_md0027> hr_md_app_md0027 { get { return Rows<hr_md_app_md0027>().AsQueryable(); } }
        public IQueryable<hr_md_emp_md0001> hr_md_emp_md0001 { get { return Rows<hr_md_emp_md0001>().AsQueryable(); } }
        public IQueryable<hr_md_emp_md0002> hr_md_emp_md0002 { get { return Rows<hr_md_emp_md0002>().AsQueryable(); } }
        public IQueryable<hr_md_emp_md0010> hr_md_emp_md0010 { get { return Rows<hr_md_emp_md0010>().AsQueryable(); } }
        public IQueryable<hr_md_emp_md0015> hr_md_emp_md0015 { get { return Rows<hr_md_emp_md0015>().AsQueryable(); } }
        public IQueryable<hr_md_emp_md0016> hr_md_emp_md0016 { get { return Rows<hr_md_emp_md0016>().AsQueryable(); } }
        public IQueryable<hr_md_emp_md0017> hr_md_emp_md0017 { get { return Rows<hr_md_emp_md0017>().AsQueryable(); } }
        public IQueryable<hr_md_emp_md0018> hr_md_emp_md0018 { get { return Rows<hr_md_emp_md0018>().AsQueryable(); } }
        public IQueryable<hr_md_emp_md0019> hr_md_emp_md0019 { get { return Rows<hr_md_emp_md0019>().AsQueryable(); } }
        public IQueryable<hr_md_emp_md0025> hr_md_emp_md0025 { get { return Rows<hr_md_emp_md0025>().AsQueryable(); } }
        public IQueryable<hr_md_emp_md00T1> hr_md_emp_md00T1 { get { return Rows<hr_md_emp_md00T1>().AsQueryable(); } }
        public IQueryable<hr_md_emp_md00T2> hr_md_emp_md00T2 { get { return Rows<hr_md_emp_md00T2>().AsQueryable(); } }
        public IQueryable<hr_md_emp_md00T3> hr_md_emp_md00T3 { get { return Rows<hr_md_emp_md00T3>().AsQueryable(); } }
        public IQueryable<hr_md_emp_md00T4> hr_md_emp_md00T4 { get { return Rows<hr_md_emp_md00T4>().AsQueryable(); } }
        public IQueryable<hr_md_emp_md00T5> hr_md_emp_md00T5 { get { return Rows<hr_md_emp_md00T5>().AsQueryable(); } }
        public IQueryable<hr_md_field> hr_md_field { get { return Rows<hr_md_field>().AsQueryable(); } }
        public IQueryable<hr_tm_day_type> hr_tm_day_type { get { return Rows<hr_tm_day_type>().AsQueryable(); } }
        public IQueryable<hr_tm_time_collision> hr_tm_time_collision { get { return Rows<hr_tm_time_collision>().AsQueryable(); } }
        public IQueryable<hr_tm_workschedule_calender> hr_tm_workschedule_calender { get { return Rows<hr_tm_workschedule_calender>().AsQueryable(); } }
        public IQueryable<hr_tr_payroll_group_maintenance> hr_tr_payroll_group_maintenance { get { return Rows<hr_tr_payroll_group_maintenance>().AsQueryable(); } }
    }

    public class base_cust_field_structure
    {
        public string landscape { get; set; }
        public string md_type { get; set; }
        public string field_name { get; set; }
        public string structure_type { get; set; }
        public string table_context { get; set; }
        public string field_context { get; set; }
    }

    public class base_cust_parameter
    {
        public string landscape { get; set; }
        public string param { get; set; }
        public string val1 { get; set; }
    }

    public class base_cust_ref_emp_office
    {
        public string emp_subarea { get; set; }
        public string tax_office { get; set; }
    }

    public class base_cust_ref_emp_status
    {
        public string emp_status { get; set; }
    }

    public class base_cust_ref_mov_type
    {
        public string code { get; set; }
        public string description { get; set; }
        public string is_mutasi { get; set; }
    }

    public class base_sys_user
    {
        public string landscape { get; set; }
        public string user_id { get; set; }
        public string emp_id { get; set; }
    }

    public class hr_cust_md_conf
    {
        public string landscape { get; set; }
        public string md_type { get; set; }
        public string app_cat { get; set; }
        public string payroll { get; set; }
    }

    public class hr_md_app_md0027
    {
        public string landscape { get; set; }
        public string emp_id { get; set; }
        public string activity_type { get; set; }
        public string applicant_status { get; set; }
    }

    public class hr_md_emp_md0001
    {
        public string landscape { get; set; }
        public string emp_id { get; set; }
        public string full_name { get; set; }
        public string birth_date { get; set; }
        public string ktp { get; set; }
    }

    public class hr_md_emp_md0002
    {
        public string landscape { get; set; }
        public string emp_id { get; set; }
        public string start_date { get; set; }
        public string end_date { get; set; }
        public string movement_type { get; set; }
        public string payroll_group { get; set; }
        public string employee_office { get; set; }
        public string regional { get; set; }
    }

    public class hr_md_emp_md0010
    {
        public string emp_id { get; set; }
        public string start_date { get; set; }
        public string end_date { get; set; }
        public string data_type { get; set; }
    }

    public class hr_md_emp_md0015
    {
        public string landscape { get; set; }
        public string emp_id { get; set; }
        public string hiring_date { get; set; }
        public string payment_up_to { get; set; }
        public string retro_date { get; set; }
        public string correction_status { get; set; }
    }

    public class hr_md_emp_md0016
    {
        public string emp_id { get; set; }
        public string start_date { get; set; }
        public string end_date { get; set; }
    }

    public class hr_md_emp_md0017
    {
        public string emp_id { get; set; }
        public string start_date { get; set; }
        public string end_date { get; set; }
        public string absencetype { get; set; }
    }

    public class hr_md_emp_md0018
    {
        public string emp_id { get; set; }
        public string start_date { get; set; }
        public string end_date { get; set; }
    }

    public class hr_md_emp_md0019
    {
        public string emp_id { get; set; }
        public string start_date { get; set; }
        public string end_date { get; set; }
        public string time_start { get; set; }
        public string time_end { get; set; }
    }

    public class hr_md_emp_md0025
    {
        public string emp_id { get; set; }
        public string start_date { get; set; }
        public string end_date { get; set; }
        public string ws_type { get; set; }
    }

    public class hr_md_emp_md00T1
    {
        public string landscape { get; set; }
        public string emp_id { get; set; }
        public string start_date { get; set; }
        public string end_date { get; set; }
        public string isApprove { get; set; }
    }

    public class hr_md_emp_md00T2
    {
        public string landscape { get; set; }
        public string emp_id { get; set; }
        public string start_date { get; set; }
        public string end_date { get; set; }
        public string isApprove { get; set; }
    }

    public class hr_md_emp_md00T3
    {
        public string landscape { get; set; }
        public string emp_id { get; set; }
        public string start_date { get; set; }
        public string end_date { get; set; }
        public string isApprove { get; set; }
    }

    public class hr_md_emp_md00T4
    {
        public string landscape { get; set; }
        public string emp_id { get; set; }
        public string start_date { get; set; }
        public string end_date { get; set; }
        public string isApprove { get; set; }
    }

    public class hr_md_emp_md00T5
    {
        public string landscape { get; set; }
        public string emp_id { get; set; }
        public string start_date { get; set; }
        public string end_date { get; set; }
        public string isApprove { get; set; }
    }

    public class hr_md_field
    {
        public string landscape { get; set; }
        public string code { get; set; }
        public string field_name { get; set; }
        public string required { get; set; }
        public string @class { get; set; }
        public string controller_store_emp { get; set; }
        public string change_func_target { get; set; }
    }

    public class hr_tm_day_type
    {
        public string day_type { get; set; }
        public string flag { get; set; }
        public string start_time { get; set; }
        public string end_time { get; set; }
        public string start_break { get; set; }
        public string end_break { get; set; }
        public string daily_wh { get; set; }
    }

    public class hr_tm_time_collision
    {
        public string time_event { get; set; }
        public string reference_check { get; set; }
        public string message_type { get; set; }
    }

    public class hr_tm_workschedule_calender
    {
        public string workschedule_type { get; set; }
        public string datespecified { get; set; }
        public string day_type { get; set; }
    }

    public class hr_tr_payroll_group_maintenance
    {
        public string landscape { get; set; }
        public string payroll_group { get; set; }
        public string periode { get; set; }
        public string retro_limitation { get; set; }
    }
}
