using System;
using System.Runtime.InteropServices;

namespace ellevo.acquire
{
    /// <summary>
    /// A structure that provides filled information of the acquired image.
    /// </summary>
    public partial struct ImageBuffer
    {

        /// <summary>
        /// The native calls take pointers to this struct. Its field layout therefore has to match
        /// the native buffer descriptor.
        /// </summary>
        [DllImport("mvDeviceManager.dll", EntryPoint = "DMR_GetImageRequestBuffer")]
        private static extern DevMgrError DMR_GetImageRequestBuffer(int hDrv, int requestNr, ref IntPtr ppBuffer);

        /// <summary>
        /// The Alloc, Release and Copy functions work on a pointer to a pointer, so the driver can
        /// set or clear the caller's descriptor pointer.
        /// </summary>
        [DllImport("mvDeviceManager.dll", EntryPoint = "DMR_AllocImageRequestBufferDesc")]
        private static unsafe extern DevMgrError DMR_AllocImageRequestBufferDesc(ImageBuffer** ppBuffer, int channelCount);
        [DllImport("mvDeviceManager.dll", EntryPoint = "DMR_ReleaseImageRequestBufferDesc")]
        private static unsafe extern DevMgrError DMR_ReleaseImageRequestBufferDesc(ImageBuffer** ppBuffer);
        [DllImport("mvDeviceManager.dll", EntryPoint = "DMR_CopyImageRequestBufferDesc")]
        private static unsafe extern DevMgrError DMR_CopyImageRequestBufferDesc(ImageBuffer* pSrc, ImageBuffer** ppDst, int flags);

        /// <summary>
        /// The other constructor takes the driver handle and fills the fields from the request's
        /// buffer.
        /// </summary>
        [DllImport("mvDeviceManager.dll", EntryPoint = "DMR_AllocImageBuffer")]
        private static unsafe extern DevMgrError DMR_AllocImageBuffer(ImageBuffer** ppBuffer, ImageBufferPixelFormat pixelFormat, int width, int height);
        [DllImport("mvDeviceManager.dll", EntryPoint = "DMR_ReleaseImageBuffer")]
        private static unsafe extern DevMgrError DMR_ReleaseImageBuffer(ImageBuffer** ppBuffer);
        [DllImport("mvDeviceManager.dll", EntryPoint = "DMR_CopyImageBuffer")]
        private static unsafe extern DevMgrError DMR_CopyImageBuffer(ImageBuffer* pSrc, ImageBuffer** ppDst, int flags);

        /// <summary>
        /// Size of pixel in bytes.
        /// </summary>
        public readonly int bytesPerPixel;

        /// <summary>
        /// Image height.
        /// </summary>
        public readonly int height;

        /// <summary>
        /// Image width.
        /// </summary>
        public readonly int width;

        /// <summary>
        /// Image pixel format.
        /// </summary>
        /// <remarks>
        /// See <see cref="ImageDestinationPixelFormat"/> for a more high-level enum describing the possible pixel formats the driver offers.
        /// </remarks>
        public readonly ImageBufferPixelFormat pixelFormat;

        /// <summary>
        /// Image size.
        /// </summary>
        public readonly int size;

        /// <summary>
        /// Pointer to the image buffer.
        /// </summary>
        public readonly IntPtr data;

        /// <summary>
        /// Number of image channels (e.g. for color images 3 for R, G and B values).
        /// </summary>
        public readonly int channelCount;

        /// <summary>
        /// Pointer to an arry of channels there the image resides.
        /// </summary>
        public readonly IntPtr channels;

        /// <summary>
        /// Sets <see cref="ImageBuffer"/> parameters.
        /// </summary>
        /// <remarks>
        /// This method initializes the structure <see cref="ImageBuffer"/> with image data from request associated with request number <paramref name="requestNr"/>.
        /// </remarks>
        /// <param name="device">Device addressed.</param>
        /// <param name="requestNr">The request number from the device.</param>
        public ImageBuffer(Device device, int requestNr)
            : this(device.hDrv, requestNr)
        {
        }
    }
}
