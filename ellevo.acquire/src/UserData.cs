using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ellevo
{
    namespace acquire
    {
        /// <summary>
        /// <b> Holds extra data that a user can save on a device. </b>
        /// </summary>
        public sealed class UserData : ComponentList
        {
            public readonly EnumPropertyI<UserDataReconnectBehaviour> reconnectBehaviour; ///< allows to revert to last known good userData as soon as one or more cameras are reconnected
            public readonly PropertyI memoryAvailable_bytes; ///< the total available memory for user data
            public readonly PropertyI memoryConsumed_bytes; ///< the total memory in use for user data

            /// <summary>
            /// This is the device handle, kept apart from the list handle passed to the base class.
            /// The native create, delete and write calls take the device, not the list.
            /// </summary>
            private readonly int hDev;
            private readonly ComponentList entries;

            /// <summary>
            /// These are stdcall entry points with handles passed as plain ints. A signature here
            /// must match the exported function exactly.
            /// </summary>
            [DllImport( "mvDeviceManager.dll", CallingConvention = CallingConvention.StdCall )]
            private static extern unsafe DevMgrError DMR_CreateUserDataEntry( [In]int hDev, [Out]int* pEntry );
            [DllImport( "mvDeviceManager.dll", CallingConvention = CallingConvention.StdCall )]
            private static extern DevMgrError DMR_WriteUserDataToHardware( int hDev );
            /// <summary>
            /// Free memory is available minus consumed, e.g. 4096 - 1000 = 3096 bytes. Each operand
            /// is converted to int separately.
            /// </summary>
            public int memoryFree_bytes
            {
                get
                {
                    return ( int )memoryAvailable_bytes - ( int )memoryConsumed_bytes;
                }
            }

            /// <summary>
            /// The sequence is lazy. Each foreach starts a new enumerator over the Entries list.
            /// </summary>
            public IEnumerable<UserDataEntry> userDataEntries
            {
                get
                {
                    return new UserDataEntryEnumerable( this, entries );
                }
            }

            /// <summary>
            /// Entries is a child list of hList and holds one sub-list per entry.
            /// </summary>
            internal UserData( int hDev, int hList )
                : base( hList )
            {
                this.hDev = hDev;
                reconnectBehaviour = new EnumPropertyI<UserDataReconnectBehaviour>( hList, "ReconnectBehaviour" );
                memoryAvailable_bytes = new PropertyI( hList, "MemoryAvailable_bytes" );
                memoryConsumed_bytes = new PropertyI( hList, "MemoryConsumed_bytes" );
                entries = new ComponentList( hList, "Entries" );
            }

            /// <summary>
            /// <b> Creates an entry for user data on a device. </b>
            /// </summary>
            /// <returns>
            /// A valid @b UserDataEntry.
            /// </returns>
            /// <exception cref="ellevo.acquire.AcquireDevMgrException"> if method call failed as a result of a runtime error </exception>
            /// <example>
            /// @code{.cs}
            /// UserData ud = pDev.userData;
            /// UserDataEntry ude = ud.createEntry();    // allocates memory for the entry
            /// ude.name.writeS( "SomeUsefullName" );
            /// ude.data.writeS( "SomeUsefullData" );
            /// ude.password.writeS( "myPassword" );
            /// ude.access.writeI( UserDataAccessRight.passwordProtectedWriteOnly );
            /// ud.writeToHardware();    // needs more time !!!
            /// @endcode
            /// </example>
            public unsafe UserDataEntry createEntry()
            {
                // Creation fails on a negative result and also when entry is -1, the handle value
                // that UserDataEntry.isOK treats as no entry.
                int entry;
                DevMgrError result = DMR_CreateUserDataEntry( hDev, &entry );

                if ( ( result < 0 ) || ( entry == -1 ) )
                {
                    throw new AcquireDevMgrException( result, "DMR_CreateUserDataEntry", hDev );
                }
                return new UserDataEntry( entry );
            }

            /// <summary>
            /// <b> Deletes an entry for user data on a device. </b>
            /// </summary>
            /// <exception cref="ellevo.acquire.AcquireDevMgrException"> if method call failed as a result of a runtime error </exception>
            /// <example>
            /// @code{.cs}
            /// UserData ud = pDev.userData;
            /// UserDataEntry ude = ud.createEntry();    // allocates memory for the entry
            /// ude.name.writeS( "SomeUsefullName" );
            /// ude.data.writeS( "SomeUsefullData" );
            /// ud.deleteEntry( ude );
            /// ud.writeToHardware();    // needs more time !!!
            /// @endcode
            /// </example>
            public void deleteEntry(UserDataEntry userDataEntry)
            {
                // A null argument throws NullReferenceException. On success the entry's handle
                // becomes -1, and deleting the same entry again does nothing.
                userDataEntry.deleteFromDevice(hDev);
            }

            public UserDataEntry getUserDataEntry( int nr )
            {
                int hEntry;
                // Entries are looked up by the child name "Entry" followed by the index, so nr = 3
                // looks for "Entry3". A missing entry gives null rather than an exception.
                if (entries.hasList( "Entry" + nr.ToString(), out hEntry))
                {
                    return new UserDataEntry(hEntry);
                }
                return null;
            }

            public void validUserDataEntryIndexes( List<int> sequence )
            {
                // The caller's list is emptied first, so afterwards it holds only current indexes.
                // It stays empty when Entries is not OK.
                sequence.Clear();
                if ( entries.isOK )
                {
                    foreach ( int hEntry in entries )
                    {
                        // Substring(5) drops the five characters of "Entry", so "Entry12" gives
                        // 12. A child named otherwise makes int.Parse throw FormatException. If
                        // the name is shorter than five characters, Substring throws
                        // ArgumentOutOfRangeException.
                        sequence.Add( int.Parse( StringQuery.objName.getStr( hEntry ).Substring( 5 ) ) );
                    }
                }
            }

            /// <summary>
            /// <b> Writes the complete user data to non-volatile memory on a device. </b>
            /// <para>
            /// This can take from a few 10 ms up to a few seconds, depending on the device and the amount of data.
            /// </para>
            /// </summary>
            /// <exception cref="ellevo.acquire.AcquireDevMgrException"> if method call failed as a result of a runtime error </exception>
            /// <example>
            /// @code{.cs}
            /// UserData ud = pDev.userData;
            /// UserDataEntry ude = ud.createEntry();    // allocates memory for the entry
            /// ude.name.writeS( "SomeUsefullName" );
            /// ude.data.writeS( "SomeUsefullData" );
            /// ud.writeToHardware();    // needs more time !!!
            /// @endcode
            /// </example>
            public void writeToHardware()
            {
                DevMgrError result = DMR_WriteUserDataToHardware( hDev );

                // Only a negative result throws; zero and positive results count as success.
                if ( result < 0 )
                {
                    throw new AcquireDevMgrException( result, "DMR_WriteUserDataToHardware", hDev );
                }
            }

            /// <summary>
            /// This struct holds only two references. Each GetEnumerator call builds a new
            /// enumerator, so userDataEntries can be walked more than once.
            /// </summary>
            private struct UserDataEntryEnumerable : IEnumerable<UserDataEntry>
            {
                private readonly UserData userData;
                private readonly ComponentList entries;

                internal UserDataEntryEnumerable( UserData ud, ComponentList componentList )
                {
                    userData = ud;
                    entries = componentList;
                }

                public IEnumerator<UserDataEntry> GetEnumerator()
                {
                    return new UserDataEntryEnumerator( userData, entries );
                }
                System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                {
                    return GetEnumerator();
                }
            }

            /// <summary>
            /// Keeps only the numeric index of the current entry. Current rebuilds a UserDataEntry
            /// from it on each read.
            /// </summary>
            private class UserDataEntryEnumerator : IEnumerator<UserDataEntry>
            {
                private readonly UserData userData;
                private readonly IEnumerator<int> listEnum;
                /// <summary>
                /// -1 means the enumerator is positioned before the first element, as it is again
                /// after Reset.
                /// </summary>
                private int currentIndex = -1;

                internal UserDataEntryEnumerator(UserData ud, ComponentList entry_list)
                {
                    userData = ud;
                    listEnum = entry_list.GetEnumerator();
                }

                public void Dispose()
                {
                }

                /// <summary>
                /// Only children whose names start with "Entry" are yielded. The first child with
                /// any other name ends the enumeration rather than being skipped.
                /// </summary>
                public bool MoveNext()
                {
                    if ( listEnum.MoveNext() )
                    {
                        string name = StringQuery.objName.getStr( listEnum.Current );
                        if (name.StartsWith("Entry"))
                        {
                            // Five characters are cut and the rest must be an integer, or
                            // int.Parse throws.
                            currentIndex = int.Parse(name.Substring(5));
                            return true;
                        }
                    }
                    return false;
                }

                public void Reset()
                {
                    listEnum.Reset();
                    currentIndex = -1;
                }

                object System.Collections.IEnumerator.Current
                {
                    get
                    {
                        return Current;
                    }
                }

                public UserDataEntry Current
                {
                    get
                    {
                        // Each read looks the entry up again. Two reads return different objects,
                        // and a read returns null if the entry was removed after MoveNext.
                        return userData.getUserDataEntry( currentIndex );
                    }
                }
            }
        }

        /// <summary>
        /// <b> Holds a certain amount of data that a user can save on a device. </b>
        /// </summary>
        /// <example>
        /// @code{.cs}
        /// UserData ud = pDev.userData;
        /// UserDataEntry ude = ud.createEntry();    // allocates memory for the entry
        /// ude.name.writeS( "SomeUsefullName" );
        /// ude.data.writeS( "SomeUsefullData" );
        /// @endcode
        /// </example>
        public sealed class UserDataEntry
        {
            public readonly PropertyS name; ///< the name of the entry
            public readonly PropertyS data; ///< the contents of the entry
            public readonly EnumPropertyI<UserDataAccessRight> access; ///< access rights for this entry
            public readonly PropertyS password; ///< protected by a password entry

            private int hList_;

            [DllImport( "mvDeviceManager.dll", CallingConvention = CallingConvention.StdCall )]
            private static extern DevMgrError DMR_DeleteUserDataEntry( [In]int hDev, [In]int hEntry );

            /// <summary>
            /// -1 marks a wrapper whose entry was deleted through deleteFromDevice. This check is
            /// local only.
            /// </summary>
            private bool isOK
            {
                get
                {
                    return ( hList_ != -1 );
                }
            }

            /// <summary>
            /// Unlike isOK, this also checks hList_ against the handle layer with
            /// HandleCheckMode.full.
            /// </summary>
            public bool isValid
            {
                get
                {
                    return ( isOK && HandleCheckModeExtension.silentCheck( HandleCheckMode.full, hList_ ) );
                }
            }

            /// <summary>
            /// The four properties are bound to hList here and are not rebound when hList_ later
            /// becomes -1. Check isOK before using them after a delete.
            /// </summary>
            internal UserDataEntry( int hList )
            {
                hList_ = hList;
                name = new PropertyS( hList, "Name" );
                data = new PropertyS( hList, "Data" );
                access = new EnumPropertyI<UserDataAccessRight>( hList, "Access" );
                password = new PropertyS(hList, "Password");
            }

            internal void deleteFromDevice( int hDev )
            {
                // Skipping when the handle is already -1 makes a repeated delete a no-op.
                if ( isOK )
                {
                    DevMgrError result = DMR_DeleteUserDataEntry( hDev, hList_ );
                    if ( result < 0 )
                    {
                        throw new AcquireDevMgrException( result, "DMR_DeleteUserDataEntry", hDev );
                    }
                    // The handle is cleared only after the native call succeeds. A failed delete
                    // leaves the entry usable, so the call can be retried.
                    hList_ = -1;
                }
            }
        }
    }
}
