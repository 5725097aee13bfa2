/*
 * Copies one channel's layout (offset, line pitch, pixel pitch and a one-byte channel descriptor)
 * from a native array of channel records into a managed struct. The unsafe constructor reads entry
 * nr directly through the pointer, so the caller must pass a valid array with at least nr + 1
 * records.
 */
using System;
using System.Runtime.InteropServices;

namespace ellevo.acquire
{
  /// <summary>
  /// Information about the channels in a multi channel image
  /// </summary>
  //-----------------------------------------------------------------------------
  public struct ChannelData
  //-----------------------------------------------------------------------------
  {
    //-----------------------------------------------------------------------------
    public readonly int channelOffset;
    /// <summary>
    /// Pitches are copied as read, with no unit conversion.
    /// </summary>
    public readonly int linePitch;
    public readonly int pixelPitch;
    public readonly char channelDesc;

    //-----------------------------------------------------------------------------
    internal unsafe ChannelData(IntPtr channels, int nr)
    //-----------------------------------------------------------------------------
    {
      // Each record is taken to span the struct's marshaled size plus 8188 bytes, so entry nr
      // starts nr times that stride past the array start.
      ChannelData* singleChannel = (ChannelData*)((byte*)channels.ToPointer() + nr * (Marshal.SizeOf(typeof(ChannelData)) + 8188));
      channelOffset = singleChannel->channelOffset;
      linePitch = singleChannel->linePitch;
      pixelPitch = singleChannel->pixelPitch;
      // Only the field's low byte is kept, then widened to char.
      channelDesc = (char)(byte)singleChannel->channelDesc;
    }
  //-----------------------------------------------------------------------------
  }
//-----------------------------------------------------------------------------
}
