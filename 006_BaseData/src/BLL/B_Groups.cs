/*
 * Business-layer pass-through for groups: every method forwards its arguments to one shared
 * D_Groups object and returns its result, rethrowing any exception unchanged.
 */
using System.Data;

using BaseData.Model;
using BaseData.DAL;



namespace BaseData.BLL
{
    class B_Groups
    {
        /// <summary>
        /// Created once per B_Groups instance and reused by all five methods, so any state D_Groups
        /// keeps is shared across these calls.
        /// </summary>
        D_Groups dm = new D_Groups();

        public DataTable GetGroups()
        {
            try
            {
                return dm.GetGroups();
            }
            catch
            {
                throw;
            }
        }

        public bool isGroupExisting(string GroupNo)
        {
            try
            {
                return dm.isGroupExisting(GroupNo);
            }
            catch
            {
                throw;
            }
        }

        public void AddGroups(GroupsModel gm)
        {
            try
            {
                dm.AddGroups(gm);
            }
            catch
            {
                throw;
            }
        }

        public bool CanBeDeleteGroups(string GroupNo)
        {
            try
            {
                return dm.CanBeDeleteGroups(GroupNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes without calling CanBeDeleteGroups; that check is a separate call the caller
        /// makes.
        /// </summary>
        public void DeleteGroups(string GroupNo)
        {
            try
            {
                dm.DeleteGroups(GroupNo);
            }
            catch
            {
                throw;
            }
        }


    }
}
