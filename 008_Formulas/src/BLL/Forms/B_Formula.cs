/*
 * Business-layer pass-through to D_Formula for formulas, formula groups, formula entries and their
 * parameters, machine info and material lists. Each method builds a new D_Formula for that one
 * call and forwards its arguments unchanged, so B_Formula holds no state between calls. The bool
 * checks (existence, deletability, entry count) are separate calls from the adds and deletes, so a
 * caller wanting those guards must call the check first. All methods but GetBucketNo pass every
 * exception up to the caller; GetBucketNo logs the error and returns an empty string instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Formulas.DAL.Forms;
using Formulas.Model;
using System.Data.SqlClient;

namespace Formulas.BLL.Forms
{
    /// <summary>
    /// Has no fields, so any instance can be used for any call and calls share nothing through it.
    /// </summary>
    public class B_Formula
    {
        /// <summary>
        /// The default empty group number is passed on as is; how an empty value filters rows is
        /// decided by D_Formula.GetFormula.
        /// </summary>
        public DataTable GetFormula(string formulaGroupNo = "")
        {
            try
            {
                return new D_Formula().GetFormula(formulaGroupNo);
            }
            catch
            {
                // A bare throw rethrows the same exception with its original stack trace, so
                // callers see the data-layer error unchanged; the other methods' catch blocks
                // behave the same way.
                throw;
            }
        }

        /// <summary>
        /// The grid is handed to the data layer along with the table, so this call needs the live
        /// DataGridView, not just its data.
        /// </summary>
        public void SaveFormulaName(DataTable dt, DataGridView dgv)
        {
            try
            {
                new D_Formula().SaveFormulaName(dt, dgv);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetFormula2(string formulaGroupNo = "")
        {
            try
            {
                return new D_Formula().GetFormula2(formulaGroupNo);
            }
            catch
            {
                throw;
            }
        }

        public void VerifyFormula(FormulaModel fm)
        {
            try
            {
                new D_Formula().VerifyFormula(fm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns only the answer and adds nothing; AddFormula does not call this check itself.
        /// </summary>
        public bool isFormulaExisting(FormulaModel fm)
        {
            try
            {
                return new D_Formula().isFormulaExisting(fm);
            }
            catch
            {
                throw;
            }
        }

        public void AddFormula(FormulaModel fm)
        {
            try
            {
                new D_Formula().AddFormula(fm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Answers whether the formula may be removed; DeleteFormula does not consult it, so
        /// callers should check first.
        /// </summary>
        public bool CanBeDeleteFormula(FormulaModel fm)
        {
            try
            {
                return new D_Formula().CanBeDeleteFormula(fm);
            }
            catch
            {
                throw;
            }
        }

        public void DeleteFormula(FormulaModel fm)
        {
            try
            {
                new D_Formula().DeleteFormula(fm);
            }
            catch
            {
                throw;
            }
        }


        public DataTable GetMachineInfo()
        {
            try
            {
                return new D_Formula().GetMachineInfo();
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetFormulaEntryParam(FormulaEntryParamModel fepm)
        {
            try
            {
                return new D_Formula().GetFormulaEntryParam(fepm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The whole list of changed entry parameters goes to the data layer in one call, together
        /// with the formula they belong to.
        /// </summary>
        public void SaveFormulaEntryParam(List<FormulaEntryParamModel> ltUpd,FormulaModel fm)
        {
            try
            {
                new D_Formula().SaveFormulaEntryParam(ltUpd,fm);
            }
            catch
            {
                throw;
            }
        }

        public void CopyFormula(FormulaModel fm)
        {
            try
            {
                new D_Formula().CopyFormula(fm);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetTankAndMaterials()
        {
            try
            {
                return new D_Formula().GetTankAndMaterials();
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetManualMaterials()
        {
            try
            {
                return new D_Formula().GetManualMaterials();
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Like IsOverFormulaEntryCount, this is a separate query that AddFormulaEntry does not run
        /// on its own.
        /// </summary>
        public bool IsExistFormulaEntry(FormulaEntryParamModel fepm)
        {
            try
            {
                return new D_Formula().IsExistFormulaEntry(fepm);
            }
            catch
            {
                throw;
            }
        }

        public bool IsOverFormulaEntryCount(FormulaEntryParamModel fepm)
        {
            try
            {
                return new D_Formula().IsOverFormulaEntryCount(fepm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// IsManualMaterial defaults to false, so callers adding manual materials must pass true
        /// explicitly.
        /// </summary>
        public void AddFormulaEntry(FormulaEntryParamModel fepm, bool IsManualMaterial = false)
        {
            try
            {
                new D_Formula().AddFormulaEntry(fepm, IsManualMaterial);
            }
            catch
            {
                throw;
            }
        }

        public void DelFormulaEntry(FormulaEntryParamModel fepm)
        {
            try
            {
                new D_Formula().DelFormulaEntry(fepm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The code and name are passed by ref straight through, so whatever D_Formula writes to
        /// them reaches the caller's variables; the int result is returned unchanged.
        /// </summary>
        public int ImportFormula(DataTable dt,ref string FormulaCode,ref string FormulaName)
        {
            try
            {
                return new D_Formula().ImportFormula(dt,ref FormulaCode,ref FormulaName);
            }
            catch
            {
                throw;
            }
        }

        public void SaveFormulaParameterForManualMode(FormulaEntryParamModel fe)
        {
            try
            {
                new D_Formula().SaveFormulaParameterForManualMode(fe);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// HasNull defaults to false and is forwarded as is to the data layer.
        /// </summary>
        public DataTable GetFormulaGroup(bool HasNull = false)
        {
            try
            {
                return new D_Formula().GetFormulaGroup(HasNull);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Only reports; DeleteFormulaGroup does not call this check itself.
        /// </summary>
        public bool CanDeleteFormulaGroup(string GroupNo)
        {
            try
            {
                return new D_Formula().CanDeleteFormulaGroup(GroupNo);
            }
            catch
            {
                throw;
            }
        }

        public void DeleteFormulaGroup(string GroupNo)
        {
            try
            {
                new D_Formula().DeleteFormulaGroup(GroupNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Existence check that AddFormulaGroup does not perform on its own.
        /// </summary>
        public bool isFormulaGroupExisting(string GroupNo)
        {
            try
            {
                return new D_Formula().isFormulaGroupExisting(GroupNo);
            }
            catch
            {
                throw;
            }
        }

        public void AddFormulaGroup(string GroupNo)
        {
            try
            {
                new D_Formula().AddFormulaGroup(GroupNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Takes the whole FormulaModel rather than a group number, unlike the other group methods.
        /// </summary>
        public void UpdataFormulaGroup(FormulaModel fm)
        {
            try
            {
                new D_Formula().UpdataFormulaGroup(fm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The only method here that swallows exceptions instead of rethrowing them.
        /// </summary>
        public string GetBucketNo(string partNo)
        {
            try
            {
                return new D_Formula().GetBucketNo(partNo);
            }
            catch (Exception ex)
            {
                // The error is written to the log through the FilesOperation.Log instance, so the
                // failure is recorded even though the caller never sees the exception.
                FilesOperation.Log.GetIns().WriteErrorLog(ex);
                // A failed lookup and a genuinely empty bucket number both come back as
                // string.Empty, so callers cannot tell the two apart.
                return string.Empty;
            }
        }
    }
}
