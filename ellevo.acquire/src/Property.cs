/*
 * Wraps a native property handle as a managed object, exposing value count, dictionary size,
 * formatted string reads, string writes, value removal and list resizing through P/Invoke calls
 * into mvDeviceManager.dll. Each member passes the inherited handle hObj to one native call and
 * turns the returned PropHandlingError into an AcquirePropHandlingException. Most members throw
 * only on negative codes, while the string reads demand exactly PROPHANDLING_NO_ERROR. String
 * reads make two calls: the first gets the needed buffer length, the second fills a StringBuilder
 * of that size. Protected imports for int and 64-bit values and dictionaries are left for derived
 * classes, and the mutators return this so calls can be chained.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace ellevo.acquire
{
    /// <summary>
    /// Abstract base for typed property wrappers; it holds no state of its own beyond what
    /// Component keeps, so every getter below asks the native library again instead of caching.
    /// </summary>
    public abstract class Property : Component
    {
        /// <summary>
        /// Only forwards the native handle and its component type to Component, which supplies
        /// hObj, flags and name used throughout this class.
        /// </summary>
        protected Property( int hProp, ComponentType componentType ) : base( hProp, componentType )
        {
        }

        //-----------------------------------------------------------------------------
        [DllImport( "mvDeviceManager.dll" )]
        private static extern PropHandlingError OBJ_GetDictSize( int hProp, out int pSize );
        //-----------------------------------------------------------------------------
        [DllImport( "mvDeviceManager.dll" )]
        private static extern PropHandlingError OBJ_IsConstantDefined( int hProp, int constant, out int pResult );
        //-----------------------------------------------------------------------------
        [DllImport( "mvDeviceManager.dll" )]
        private static extern PropHandlingError OBJ_RemoveVal( int hProp, int index );
        //-----------------------------------------------------------------------------
        [DllImport( "mvDeviceManager.dll" )]
        private static extern PropHandlingError OBJ_SetValCount( int hProp, int newSize );
        //-----------------------------------------------------------------------------
        [DllImport( "mvDeviceManager.dll" )]
        private static extern PropHandlingError OBJ_GetValCount( int hProp, out int valCount );
        //-----------------------------------------------------------------------------
        [DllImport( "mvDeviceManager.dll" )]
        private static extern PropHandlingError OBJ_GetMaxValCount( int hProp, out int maxValCount );
        //-----------------------------------------------------------------------------
        [DllImport( "mvDeviceManager.dll" )]
        private static extern PropHandlingError OBJ_GetSFormattedEx( int hProp, [Out] StringBuilder buf, out int bufSize, string format, int index );
        //-----------------------------------------------------------------------------
        [DllImport( "mvDeviceManager.dll" )]
        private static extern PropHandlingError OBJ_GetSArrayFormattedEx( int hProp, [Out] StringBuilder buf, out int bufSize, string format, string delimiter, int startIndex, int endIndex, int mode );
        //-----------------------------------------------------------------------------
        [DllImport( "mvDeviceManager.dll" )]
        private static extern PropHandlingError OBJ_SetS( int hProp, string value, int index );
        //-----------------------------------------------------------------------------
        [DllImport( "mvDeviceManager.dll", CharSet = CharSet.Ansi )]
        protected static unsafe extern PropHandlingError OBJ_GetIDictEntries( int hProp, byte** pTranslationArray, int sizePerTranslationBuf, int* pValArray, int arraySizes );
        /// <summary>
        /// Two overloads share the native name OBJ_GetIDictEntry: this one writes the translation
        /// text of the entry at index into translationString, bounded by translationStringBufSize,
        /// and the next returns that entry's value through pValue.
        /// </summary>
        [DllImport( "mvDeviceManager.dll", CharSet = CharSet.Ansi )]
        protected static extern PropHandlingError OBJ_GetIDictEntry( int hProp, [Out] StringBuilder translationString, int translationStringBufSize, int _leaveAtZero_, int index );
        [DllImport( "mvDeviceManager.dll" )]
        protected static extern PropHandlingError OBJ_GetIDictEntry( int hProp, int _leaveAtZero_1, int _leaveAtZero_2, out int pValue, int index );
        [DllImport( "mvDeviceManager.dll" )]
        protected static extern PropHandlingError OBJ_GetI( int hProp, out int pVal, int index );
        [DllImport( "mvDeviceManager.dll" )]
        protected static extern PropHandlingError OBJ_SetI( int hProp, int val, int index );
        /// <summary>
        /// The caller supplies a pointer to at least valCount ints; the native side reads or writes
        /// that many values starting at index, so a shorter buffer would be overrun.
        /// </summary>
        [DllImport( "mvDeviceManager.dll" )]
        protected static unsafe extern PropHandlingError OBJ_GetIArray( int hProp, int* pVal, int valCount, int index );
        [DllImport( "mvDeviceManager.dll" )]
        protected static unsafe extern PropHandlingError OBJ_SetIArray( int hProp, int* pVal, int valCount, int index );
        //-----------------------------------------------------------------------------
        [DllImport( "mvDeviceManager.dll", CharSet = CharSet.Ansi )]
        protected static unsafe extern PropHandlingError OBJ_GetI64DictEntries( int hProp, byte** pTranslationArray, int sizePerTranslationBuf, long* pValArray, int arraySizes );
        /// <summary>
        /// Same pair of dictionary-entry overloads as the int version above, with long values in
        /// place of int.
        /// </summary>
        [DllImport( "mvDeviceManager.dll", CharSet = CharSet.Ansi )]
        protected static extern PropHandlingError OBJ_GetI64DictEntry( int hProp, [Out] StringBuilder translationString, int translationStringBufSize, long _leaveAtZero_, int index );
        [DllImport( "mvDeviceManager.dll" )]
        protected static extern PropHandlingError OBJ_GetI64DictEntry( int hProp, int _leaveAtZero_1, int _leaveAtZero_2, out long pValue, int index );
        [DllImport( "mvDeviceManager.dll" )]
        protected static extern PropHandlingError OBJ_GetI64( int hProp, out long pVal, int index );
        [DllImport( "mvDeviceManager.dll" )]
        protected static extern PropHandlingError OBJ_SetI64( int hProp, long val, int index );
        [DllImport( "mvDeviceManager.dll" )]
        protected static unsafe extern PropHandlingError OBJ_GetI64Array( int hProp, long* pVal, int valCount, int index );
        [DllImport( "mvDeviceManager.dll" )]
        protected static unsafe extern PropHandlingError OBJ_SetI64Array( int hProp, long* pVal, int valCount, int index );
        //-----------------------------------------------------------------------------

        protected const int PROP_MAX_VAL = -1;
        protected const int PROP_MIN_VAL = -2;
        protected const int PROP_STEP_WIDTH = -3;
        /// <summary>
        /// Shares the value -1 with PROP_MAX_VAL; valuesToRead treats it as "through the last
        /// value", so which meaning applies depends on the method it is passed to.
        /// </summary>
        protected const int END_OF_LIST = -1;

        public bool allowsValueCombinations
        {
            // A bit test on the flags inherited from Component; any other bits set in flags do not
            // affect the result.
            get { return ( flags & ComponentFlag.allowValueCombinations ) != 0; }
        }

        /// <summary>
        /// Returns the size of the translation dictionary or the default value if the property doesn't have one.
        /// </summary>
        [Description( "The size of the property's translation dictionary, or 0 if the property does not define a translation dictionary." )]
        public int dictSize
        {
            get
            {
                int result;
                // Only negative codes throw, so a positive warning code still returns whatever
                // result holds.
                PropHandlingError phe = OBJ_GetDictSize( hObj, out result );
                if( phe < 0 )
                {
                    throw new AcquirePropHandlingException( phe, hObj, "OBJ_GetDictSize" );
                }
                return result;
            }
        }

        public bool hasDict
        {
            // Costs one native call on each access, because dictSize is not cached.
            get { return dictSize > 0; }
        }

        public string formatString
        {
            // Fetched as a string query on the handle rather than through a dedicated OBJ_ import.
            get { return StringQueryExtension.getStr( StringQuery.propFormatString, hObj ); }
        }

        /// <summary>
        /// Returns the value of the current property as a single formatted string using no
        /// format, the whole value list and whitespace separators between
        /// the single values. This function is normally used to create a human readable
        /// representation of the values of a property.
        /// </summary>     
        public string sArray
        {
            // Same result as calling readSArray() with no arguments.
            get { return readSArray(); }
        }

        public int valCount
        {
            get
            {
                int result;
                // Read fresh on every access, so the count reflects any earlier resizeValArray,
                // removeValue or write on the same handle.
                PropHandlingError phe = OBJ_GetValCount( hObj, out result );
                if( phe < 0 )
                {
                    throw new AcquirePropHandlingException( phe, hObj, "OBJ_GetValCount" );
                }
                return result;
            }
        }

        public int maxValCount
        {
            get
            {
                int result;
                // The upper bound for the value list as reported by the native side;
                // resizeValArray does not check it here and leaves rejection to OBJ_SetValCount.
                PropHandlingError phe = OBJ_GetMaxValCount( hObj, out result );
                if( phe < 0 )
                {
                    throw new AcquirePropHandlingException( phe, hObj, "OBJ_GetMaxValCount" );
                }
                return result;
            }
        }
        //-----------------------------------------------------------------------------
        protected int valuesToRead( int start, int end )
        {
            // Turns an inclusive index range into a count of values, for example start 2 and end
            // END_OF_LIST on a property with valCount 5 becomes end 4 and gives 4 + 1 - 2 = 3.
            if( start < 0 )
            {
                throw new ArgumentException( "start index < 0" );
            }
            if( end == END_OF_LIST )
            {
                // With valCount 0, end becomes -1, so any start of 0 or more fails the next check
                // and an empty list throws rather than returning 0.
                end = valCount - 1;
            }
            if( end < start )
            {
                throw new ArgumentException( "end index < start index" );
            }
            // End is inclusive, hence the + 1; start 3 and end 3 read exactly one value.
            return end + 1 - start;
        }
        //-----------------------------------------------------------------------------
        public object readAsObject()
        {
            // Dispatches on the native component type of the handle, not on this object's managed
            // class, and builds a fresh typed wrapper on the same hObj to do the read.
            switch( ComponentTypeExtension.getType( hObj ) )
            {
                case ComponentType.propInt:
                    return new PropertyI( hObj ).read();
                case ComponentType.propInt64:
                    return new PropertyI64( hObj ).read();
                case ComponentType.propFloat:
                    return new PropertyF( hObj ).read();
                case ComponentType.propString:
                    return new PropertyS( hObj ).read();
                case ComponentType.propPtr:
                    return new PropertyPtr( hObj ).read();
                default:
                    // Reached for any native type other than the five listed; the message names
                    // the managed class even though the switch was on the native type.
                    throw new InvalidOperationException( "Unknown type of property '" + this.GetType() + "'" );
            }
        }
        //-----------------------------------------------------------------------------
        public bool isConstDefined( int constant )
        {
            int result;
            PropHandlingError phe = OBJ_IsConstantDefined( hObj, constant, out result );
            if( phe < 0 )
            {
                throw new AcquirePropHandlingException( phe, hObj, "OBJ_IsConstantDefined" );
            }
            // Any nonzero native result counts as defined.
            return result != 0;
        }
        //-----------------------------------------------------------------------------
        public override string ToString()
        {
            // Reads the first value with no format, so ToString can throw
            // AcquirePropHandlingException when that native read fails.
            return this.readS();
        }
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Returns the value of the current (first!) when the property is a value list, using no
        /// format.
        /// </summary>     
        public string readS()
        {
            // Index 0 and an empty format string; the overloads all end in readS(index, format).
            return readS( 0, string.Empty );
        }
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Returns the value of a certain position in a value list, using no
        /// format.
        /// </summary>     
        public string readS( int index )
        {
            return readS( index, string.Empty );
        }
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Returns the value of a certain position in a value list, using
        /// a printf-style format.
        /// </summary>     
        public string readS( int index, string format )
        {
            int bufferLength;
            // The first call passes no buffer and only asks for the needed length, which then
            // sizes the buffer for the second call. Here any result other than PROPHANDLING_NO_ERROR
            // throws, including positive codes that the < 0 checks elsewhere in this class let
            // through.
            PropHandlingError phe = OBJ_GetSFormattedEx( hObj, null, out bufferLength, format, index );
            if( phe == PropHandlingError.PROPHANDLING_NO_ERROR )
            {
                // The length reported by the first call sets the capacity of the buffer that the
                // second call fills.
                StringBuilder buffer = new StringBuilder( bufferLength );
                phe = OBJ_GetSFormattedEx( hObj, buffer, out bufferLength, format, index );
                if( phe == PropHandlingError.PROPHANDLING_NO_ERROR )
                {
                    return buffer.ToString();
                }
            }
            // Reached from either failed call, carrying the code of whichever call failed last,
            // with the format text appended to the call name for the message.
            throw new AcquirePropHandlingException( phe, hObj, "OBJ_GetSFormattedEx(" + format + ")" );
        }
        //-----------------------------------------------------------------------------
        /// <summary>
        /// Returns the value of the current property as a single formatted string using no
        /// format, the whole value list and whitespace separators between
        /// the single values. This function is normally used to create a human readable
        /// representation of the values of a property.
        /// </summary>     
        public string readSArray()
        {
            // Every shorter overload fills the missing arguments with an empty format and
            // delimiter, start index 0, int.MaxValue as endIndex and mode 0.
            return this.readSArray( string.Empty, string.Empty, 0, int.MaxValue, 0 );
        }
        //-----------------------------------------------------------------------------
        public string readSArray( string format )
        {
            return this.readSArray( format, string.Empty, 0, int.MaxValue, 0 );
        }
        //-----------------------------------------------------------------------------
        public string readSArray( string format, string delimiter )
        {
            return this.readSArray( format, delimiter, 0, int.MaxValue, 0 );
        }
        //-----------------------------------------------------------------------------
        public string readSArray( string format, string delimiter, int startIndex )
        {
            return this.readSArray( format, delimiter, startIndex, int.MaxValue, 0 );
        }
        //-----------------------------------------------------------------------------
        public string readSArray( string format, string delimiter, int startIndex, int endIndex )
        {
            return this.readSArray( format, delimiter, startIndex, endIndex, 0 );
        }
        //-----------------------------------------------------------------------------
        public string readSArray( string format, string delimiter, int startIndex, int endIndex, int mode )
        {
            int bufferLength;
            // Same length-then-fill sequence as readS, and likewise any code other than
            // PROPHANDLING_NO_ERROR throws, positive codes included.
            PropHandlingError phe = OBJ_GetSArrayFormattedEx( hObj, null, out bufferLength, format, delimiter, startIndex, endIndex, mode );
            if( phe == PropHandlingError.PROPHANDLING_NO_ERROR )
            {
                StringBuilder buffer = new StringBuilder( bufferLength );
                // bufferLength is overwritten again here but not used afterwards; the string comes
                // from the buffer itself.
                phe = OBJ_GetSArrayFormattedEx( hObj, buffer, out bufferLength, format, delimiter, startIndex, endIndex, mode );
                if( phe == PropHandlingError.PROPHANDLING_NO_ERROR )
                {
                    return buffer.ToString();
                }
            }
            throw new AcquirePropHandlingException( phe, hObj, "OBJ_GetSArrayFormattedEx(" + format + ")" );
        }
        //-----------------------------------------------------------------------------
        public Property removeValue()
        {
            // Without an index the value at position 0 is removed.
            return removeValue( 0 );
        }
        //-----------------------------------------------------------------------------
        public Property removeValue( int index )
        {
            // Only negative codes throw; the same object is returned so further calls can be
            // chained.
            PropHandlingError result = OBJ_RemoveVal( hObj, index );
            if( result < 0 )
            {
                throw new AcquirePropHandlingException( result, hObj, "OBJ_RemoveVal" );
            }
            return this;
        }
        //-----------------------------------------------------------------------------
        public Property resizeValArray( int newSize )
        {
            // newSize goes to the native side as given, with no check against maxValCount here;
            // negative codes throw.
            PropHandlingError result = OBJ_SetValCount( hObj, newSize );
            if( result < 0 )
            {
                throw new AcquirePropHandlingException( result, hObj, "OBJ_SetValCount" );
            }
            return this;
        }
        //-----------------------------------------------------------------------------
        public Property writeS( string value )
        {
            return writeS( value, 0 );
        }
        //-----------------------------------------------------------------------------
        public Property writeS( string value, int index )
        {
            // The value text is included in the exception message, which helps tell which write
            // failed when several are chained.
            PropHandlingError result = OBJ_SetS( hObj, value, index );
            if( result < 0 )
            {
                throw new AcquirePropHandlingException( result, hObj, "OBJ_SetS with argument '" + value + "'" );
            }
            return this;
        }
        //-----------------------------------------------------------------------------
        public Property writeS( List<string> sequence )
        {
            return writeS( sequence, 0 );
        }
        //-----------------------------------------------------------------------------
        public Property writeS( List<string> sequence, int index )
        {
            // either valCount - 1 is -1 or we have at least one value!
            int maxValue = this.valCount - 1;
            // An empty sequence writes nothing and returns this, though valCount has already been
            // queried once.
            foreach( string value in sequence )
            {
                // When the property has no values (maxValue -1) no bound is checked and each index
                // goes straight to OBJ_SetS; otherwise, for example with valCount 3 and index 1,
                // writing three strings stores positions 1 and 2 and then throws at index 3.
                if( ( index > maxValue ) && ( maxValue != -1 ) )
                {
                    // Values written before the throw stay written, because the check runs inside
                    // the loop rather than up front.
                    throw new ArgumentOutOfRangeException( "Index '" + index + "' is invalid for property '" + this.name + "', number of values is " + ( maxValue + 1 ) );
                }
                PropHandlingError result = OBJ_SetS( hObj, value, index );
                if( result < 0 )
                {
                    throw new AcquirePropHandlingException( result, hObj, "OBJ_SetS" );
                }
                // Consecutive strings go to consecutive positions, starting at the index passed
                // in.
                ++index;
            }
            return this;
        }
        //-----------------------------------------------------------------------------
    }
}
