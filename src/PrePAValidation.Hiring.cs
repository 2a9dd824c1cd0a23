/*
 * Screens a hiring record for possible duplicates before it is saved. CheckAppHiring reads its
 * inputs from the shared parameters dictionary and falls back to defaults for absent keys. It runs
 * checks only when an entity context is supplied and the master-data type is "appmd0001". It then
 * counts other employees in the same landscape sharing the full name, then the birth date, then
 * the KTP value, in that order. The first nonzero count, unless forceAction is set, writes a
 * failed result into parameters["response"] and stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using log4net;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using SoldeVex.ZentaRa.Product.HR.SysData;

namespace SoldeVex.ZentaRa.Extended.HR.PA.Validation
{
	public partial class PrePAValidation
	{
		/// <summary>
		/// Results flow back only through the "response" entry of the dictionary; when no check
		/// blocks, that entry is not written.
		/// </summary>
		public virtual void CheckAppHiring(ref Dictionary<string, object> parameters)
		{
string mdtype = "";
	string dt_curr = "";
	string landscape;
	string emp_id;
	string s_date;
	
	
	bool forceAction;
	SystUtility.InfotypeMode itypeMode;
	ZentaRaEntities ent;
	Dictionary<string,object> dataEntity;
	SolreraResult res;
	MessageResult msgres;
	string ktp;
	string full_name;
	string birth_date;
	string start_date;
	string end_date;
	int cntEmpl;
	
	mdtype=parameters.ContainsKey("mdType") ? (string)parameters["mdType"]:"";
	dt_curr = Converter.DatetimeToDateStrDB8(DateTime.Today);
	landscape = parameters.ContainsKey("landscape") ? (string)parameters["landscape"] : "";
	emp_id = parameters.ContainsKey("emp_id") ? (string)parameters["emp_id"] : "";
	s_date = parameters.ContainsKey("s_date") ? parameters["s_date"].ToString() : "";
	s_date = String.IsNullOrEmpty(s_date) ? "" : s_date;
	// When true, all three checks pass whatever the counts, acting as confirmation to proceed
	// despite a match.
	forceAction = parameters.ContainsKey("forceAction") ? (bool)parameters["forceAction"] : false;
	itypeMode = parameters.ContainsKey("itypeMode") ? (SystUtility.InfotypeMode)parameters["itypeMode"] : SystUtility.InfotypeMode.View;
	ent = parameters.ContainsKey("ent") ? (ZentaRaEntities)parameters["ent"] : null;
	dataEntity = parameters.ContainsKey("dataEntity") ? (Dictionary<string,object>)parameters["dataEntity"] : new Dictionary<string,object>();
	res = new SolreraResult();
	msgres = new MessageResult();
	msgres.code = "";
	msgres.text = "";
	// These defaults describe success; only the blocking branches change the result.
	msgres.type = "S";
	res.message = msgres;
	res.success = true;
	if(ent!=null)
	{
		if(mdtype.CompareTo("appmd0001") == 0)
		{

			// Each indexer throws KeyNotFoundException if dataEntity lacks the key, for example
			// when no "dataEntity" was passed and the empty default is used; a null value throws
			// on ToString.
			ktp=dataEntity["ktp"].ToString();
			full_name=dataEntity["full_name"].ToString();
			birth_date=dataEntity["birth_date"].ToString();
			start_date=dataEntity["start_date"].ToString();
			end_date=dataEntity["end_date"].ToString();
			// Excluding emp_id keeps the record being edited from matching itself: two rows with
			// this name in the landscape, one of them this emp_id, give a count of 1 and block.
			cntEmpl = ent.hr_md_emp_md0001.
							Where(x => x.landscape==landscape && x.full_name==full_name && x.emp_id!=emp_id).
							Select(x => x.emp_id).Count();
					Log.Info("employee1=" + cntEmpl);
				if(cntEmpl >0)
					{
						if(!forceAction)
						{
							// Action "1" with success false marks a block that the caller can pass
							// by calling again with forceAction true.
							msgres.action = "1";
							msgres.text = String.Format("Sudah ada data karyawan atau kandidat dengan Nama yang sama sebelumnya dalam Aplikasi");
							res.success=false;
							res.message=msgres;
							parameters["response"]=res;
							return;
						}
						

				}
			
			cntEmpl = ent.hr_md_emp_md0001.
							Where(x => x.landscape==landscape && x.birth_date==birth_date && x.emp_id!=emp_id).
							Select(x => x.emp_id).Count();
					Log.Info("employee2=" + cntEmpl);
				if(cntEmpl >0)
					{
						if(!forceAction)
						{
							msgres.action = "1";
							msgres.text = String.Format("Sudah ada data karyawan atau kandidat sebelumnya dengan data birth date yang sama dalam Aplikasi");
							res.success=false;
							res.message=msgres;
							parameters["response"]=res;
							return;
						}
						

				}
				
				
				
			
			// As the last check, it ends the method whether or not it blocks.
			cntEmpl = ent.hr_md_emp_md0001.
							Where(x => x.landscape==landscape && x.ktp==ktp && x.emp_id!=emp_id).
							Select(x => x.emp_id).Count();
					Log.Info("employee3=" + cntEmpl);
				if(cntEmpl >0)
					{
						if(!forceAction)
						{
							msgres.action = "1";
							msgres.text = String.Format("Sudah ada data karyawan atau kandidat sebelumnya dengan data KTP yang sama dalam Aplikasi");
							res.success=false;
							res.message=msgres;
							parameters["response"]=res;
						}

				}

		}

	}
		}
	}
}
