/*
 * Works out what changes when an installation moves from one product version to another. The
 * constructor does all the work: it classifies the move as an upgrade or a downgrade, and rejects
 * equal versions and new versions below the current version's required minimum. It then expands
 * folder parameters in the file paths, registry values and command file names of both versions
 * through ApplicationLocations. Last, it merges the file lists and then the registry lists into
 * UpdateItem entries marked Added, Deleted, Updated or Unchanged. The getters only return what the
 * constructor stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dranefen.Update;

namespace Dranefen.Update
{
    internal sealed class AvailableVersion
    {
        /// <summary>
        /// Holds all file entries first, then all registry entries, each group in ascending Id
        /// order as produced by the merge.
        /// </summary>
        private List<UpdateItem> m_Items;
        private ProductVersion m_NewVersion;
        private ProductVersion m_CurrentVersion;
        private UpdateType m_UpdateType;
        private ApplicationLocations m_Locations;

        public AvailableVersion(ApplicationLocations locations, ProductVersion newVersion,
            ProductVersion currentVersion)
        {
            m_Locations = locations;
            m_NewVersion = newVersion;
            m_CurrentVersion = currentVersion;

            // Goes through SerializableVersion.CompareTo, so both values must be
            // SerializableVersion or an ArgumentException is thrown.
            int compareVersions = m_NewVersion.Version.CompareTo(m_CurrentVersion.Version);
            if(compareVersions == 0)
            {
                throw new ArgumentException("Current version and new version have the same version");
            }
            else if(compareVersions > 0)
            {
                m_UpdateType = UpdateType.Upgrade;
            }
            else
            {
                m_UpdateType = UpdateType.Downgrade;
            }

            // The minimum comes from the current version, not the new one; for example, if the
            // current version requires 2.0 and the new version is 1.5, construction fails.
            if(newVersion.Version.CompareTo(currentVersion.MinimumVersionRequired) < 0)
            {
                throw new Exception("Minimum required version is higher than new version");
            }

            m_Items = new List<UpdateItem>();
            // Expansion changes fields of the element objects in place, so the caller's
            // ProductVersion objects keep the expanded paths after construction.
            ProcessContentLocalPath(newVersion.Content.Files);
            ProcessContentLocalPath(newVersion.Content.Registry);
            ProcessCommandsLocalPath(newVersion.PreprocessCommands);
            ProcessCommandsLocalPath(newVersion.PostprocessCommands);
            ProcessContentLocalPath(currentVersion.Content.Files);
            ProcessContentLocalPath(currentVersion.Content.Registry);
            ProcessCommandsLocalPath(currentVersion.PreprocessCommands);
            ProcessCommandsLocalPath(currentVersion.PostprocessCommands);
            m_Items.Clear();
            AppendComparedArray(m_Items, currentVersion.Content.Files, newVersion.Content.Files);
            AppendComparedArray(m_Items, currentVersion.Content.Registry, 
                newVersion.Content.Registry);
        }

        private void ProcessCommandsLocalPath(ExternalCommand[] commands)
        {
            foreach(ExternalCommand command in commands)
            {
                m_Locations.ProcessLocalPath(ref command.Filename);
            }
        }

        private void ProcessContentLocalPath(VersionRegistryValue[] values)
        {
            foreach(VersionRegistryValue value in values)
            {
                m_Locations.ProcessLocalPath(ref value.Value);
            }
        }

        private void ProcessContentLocalPath(VersionFile[] files)
        {
            foreach (VersionFile file in files)
            {
                m_Locations.ProcessLocalPath(ref file.LocalPath);
            }
        }

        /// <summary>
        /// Merges two lists by Id, much like merging sorted runs. For example, old Ids [a, c] and
        /// new Ids [b, c] give: a Deleted (a &lt; b), b Added (c &gt; b), then c Updated if
        /// CompareVersionTo reports a difference, otherwise Unchanged.
        /// </summary>
        private void AppendComparedArray(IList target, IVersionComparable[] oldItems, IVersionComparable[] newItems)
        {
            IVersionComparable[] oldArray = oldItems;
            IVersionComparable[] newArray = newItems;
            // Both arrays are the caller's own arrays, so they are sorted in place. The merge
            // below is correct only if the elements' natural ordering sorts them by Id.
            Array.Sort(oldArray);
            Array.Sort(newArray);

            int indexOld = 0;
            int indexNew = 0;
            while (indexOld < oldArray.Length && indexNew < newArray.Length)
            {
                int compare = oldArray[indexOld].Id.CompareTo(newArray[indexNew].Id);
                if (compare == 0)
                {
                    // An Updated entry carries the new object so it has the new content, while an
                    // Unchanged entry keeps the old one.
                    if (newArray[indexNew].CompareVersionTo(oldArray[indexOld]) != 0)
                    {
                        target.Add(new UpdateItem(newArray[indexNew], VersionObjectState.Updated));
                    }
                    else
                    {
                        target.Add(new UpdateItem(oldArray[indexOld], VersionObjectState.Unchanged));
                    }
                    indexOld++;
                    indexNew++;
                }
                else if (compare < 0)
                {
                    target.Add(new UpdateItem(oldArray[indexOld], VersionObjectState.Deleted));
                    indexOld++;
                }
                else
                {
                    target.Add(new UpdateItem(newArray[indexNew], VersionObjectState.Added));
                    indexNew++;
                }
            }
            // Once one list runs out, whatever is left in the other list has no partner: leftover
            // old items are Deleted and leftover new items are Added.
            while (indexOld < oldArray.Length)
            {
                target.Add(new UpdateItem(oldArray[indexOld], VersionObjectState.Deleted));
                indexOld++;
            }
            while (indexNew < newArray.Length)
            {
                target.Add(new UpdateItem(newArray[indexNew], VersionObjectState.Added));
                indexNew++;
            }
        }

        /// <summary>
        /// Gets list of updated items.
        /// </summary>
        /// <returns>A list of updated items.</returns>
        public List<UpdateItem> GetUpdatedItems()
        {
            // Returns the stored list itself, so changes made by the caller show up in later
            // calls.
            return this.m_Items;
        }

        /// <summary>
        /// Gets the type of update.
        /// </summary>
        /// <returns>A type of update.</returns>
        public UpdateType GetUpdateType()
        {
            return this.m_UpdateType;
        }

        /// <summary>
        /// Creates an available version for current running application.
        /// </summary>
        /// <param name="newVersion">New version of the application.</param>
        /// <returns>An available version.</returns>
        public static AvailableVersion CreateForCurrentApplication(ApplicationLocations locations, 
            ProductVersion newVersion)
        {
            return new AvailableVersion(locations, newVersion,
                new ProductVersion(newVersion.ProductName, SerializableVersion.Empty));
        }

        /// <summary>
        /// Gets the location.
        /// </summary>
        public ApplicationLocations GetLocation()
        {
            return this.m_Locations;
        }

        /// <summary>
        /// Gets the product name.
        /// </summary>
        /// <value>The name of the product.</value>
        public string GetProductName()
        {
            return this.m_NewVersion.ProductName;
        }

        /// <summary>
        /// Gets the new version info.
        /// </summary>
        public ProductVersion GetNewVersionInfo()
        {
            return this.m_NewVersion;
        }
        /// <summary>
        /// Gets the current version info.
        /// </summary>
        public ProductVersion GetCurrentVersionInfo()
        {
            return this.m_CurrentVersion;
        }
    }
}
