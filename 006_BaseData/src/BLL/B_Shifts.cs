/*
 * Business layer for shifts and their time entries: each method forwards to one D_Shifts object
 * held in dm and returns its result, with catch blocks that rethrow unchanged. Shifts are looked
 * up by ShiftNo for the existence and delete checks but by ShiftGuid for reading entries, deleting
 * and setting flags, so callers need both keys. Individual entry rows are addressed by
 * ShiftEntryID.
 */
using System.Data;
using System.Collections.Generic;

using BaseData.Model;
using BaseData.DAL;


namespace BaseData.BLL
{
    public class B_Shifts
    {
        /// <summary>
        /// Created with each B_Shifts and reused by every method, so anything D_Shifts keeps
        /// between calls is shared by them.
        /// </summary>
        D_Shifts dm = new D_Shifts();
        /// <summary>
        /// 获取班次列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetShifts()
        {
            try
            {
                return dm.GetShifts();
            }
            catch
            {
                // A bare throw keeps the original stack trace; the try/catch adds no handling of
                // its own.
                throw;
            }
        }
        /// <summary>
        /// 获取班次时间详情
        /// </summary>
        /// <returns></returns>
        public DataTable GetShiftEntry(string ShiftGuid)
        {
            try
            {
                return dm.GetShiftEntry(ShiftGuid);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        ///  检查班次是否已存在
        /// </summary>
        /// <returns></returns>
        public bool isShiftExisting(string ShiftNo)
        {
            try
            {
                return dm.isShiftExisting(ShiftNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 添加班次
        /// </summary>
        /// <returns></returns>
        public void AddShifts(ShiftsModel sm)
        {
            try
            {
                dm.AddShifts(sm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 检查是否能被删除
        /// </summary>
        /// <param name="ShiftNo"></param>
        /// <returns></returns>
        public bool CanBeDeleteShifts(string ShiftNo)
        {
            try
            {
                // Only reports whether deletion is allowed; DeleteShifts does not call it, and it
                // takes ShiftNo while DeleteShifts takes ShiftGuid.
                return dm.CanBeDeleteShifts(ShiftNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 删除班次
        /// </summary>
        /// <param name="ShiftGuid"></param>
        public void DeleteShifts(string ShiftGuid)
        {
            try
            {
                dm.DeleteShifts(ShiftGuid);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 设置是否是默认班次
        /// </summary>
        /// <param name="ShiftGuid"></param>
        public void SetShiftDefault(string ShiftGuid, bool isDefault)
        {
            try
            {
                // The bool goes through unchanged, so this one method both sets and clears the
                // default flag for the given shift.
                dm.SetShiftDefault(ShiftGuid, isDefault);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 设置是否当前使用的班次
        /// </summary>
        /// <param name="ShiftGuid"></param>
        public void SetShiftEffect(string ShiftGuid, bool isEffect)
        {
            try
            {
                // Same pattern as SetShiftDefault, but for the in-use flag; passing false clears
                // it.
                dm.SetShiftEffect(ShiftGuid, isEffect);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 检查班次名称是否已存在
        /// </summary>
        /// <returns></returns>
        public bool isShiftNameExisting(string ShiftGuid, string ShiftName)
        {
            try
            {
                // Passes the GUID along with the name; how the GUID narrows the check is up to
                // D_Shifts.
                return dm.isShiftNameExisting(ShiftGuid, ShiftName);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 添加班次时间
        /// </summary>
        public void AddShiftEntry(ShiftsEntryModel sem)
        {
            try
            {
                dm.AddShiftEntry(sem);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 删除班次中的某个时间段
        /// </summary>
        public void DeleteShiftEntry(string ShiftEntryID)
        {
            try
            {
                dm.DeleteShiftEntry(ShiftEntryID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 保存班次时间
        /// </summary>
        public void SaveShiftEntry(List<ShiftsEntryModel> ShiftEntryList)
        {
            try
            {
                // The whole list is saved in one call rather than entry by entry as AddShiftEntry
                // does.
                dm.SaveShiftEntry(ShiftEntryList);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取班次时间详情
        /// </summary>
        /// <returns></returns>
        public DataTable GetShiftEntryByDate()
        {
            try
            {
                // Takes no arguments, so whatever date it is keyed on is decided inside D_Shifts.
                return dm.GetShiftEntryByDate();
            }
            catch
            {
                throw;
            }
        }


    }
}
