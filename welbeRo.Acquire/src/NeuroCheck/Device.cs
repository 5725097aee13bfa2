/*
 * Wraps one camera device of the acquisition library for a host that works through its event log
 * interface and camera info enums. The constructor stores the device and runs InitializeDevice.
 * That opens the device, tries to steer the image destination pixel format, takes the function
 * interface, and caches image geometry and bus info that the getters report later. Images come
 * either synchronously (DigitizeSynchronous, then GetImageFrame) or asynchronously
 * (BeginAsynchronousAcquisition, polling ReturnAsynAcquisitionState,
 * CompleteAsynchronousAcquisition, then GetImageFrame). Both paths meet in the shared tmpRequest
 * and tmpRequestNr fields. Problems are reported through the optional event log and
 * LastErrorMessage.
 */
using ellevo.acquire;
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Threading;
using NeuroCheck.BaseTypes.DeviceDriver;

namespace welbeRo.Acquire.NeuroCheck
{
    public class Device
    {
        /// <summary>
        /// Holds the text of the last message built by Open, Reset or GetImageFrame; each clears it
        /// at its start, and Reset appends to it when reopening fails.
        /// </summary>
        private string LastErrorMessage = string.Empty;

        /// <summary>
        /// The device is passed by ref and stored before InitializeDevice runs, so building an
        /// instance opens a closed device. An exception from that open() call is outside any try
        /// and leaves the constructor; InitializeDevice's bool result is ignored.
        /// </summary>
        public Device(ref INcDeviceEventLogAccess pEventLogAccess, string alias, int tempDeviceId, ref ellevo.acquire.Device pMvDevice)
        {
            m_eventLogAccess = pEventLogAccess;
            m_Alias = alias;
            m_tempDeviceId = tempDeviceId;
            m_mvDevice = pMvDevice;
            InitializeDevice(ref m_mvDevice);
        }
        public string Alias
        {
            get
            {
                return m_Alias;
            }
        }
        public int TempDeviceId
        {
            get
            {
                return m_tempDeviceId;
            }
        }
        public ellevo.acquire.Device mvDevice
        {
            get
            {
                return m_mvDevice;
            }
        }
        /// <summary>
        /// Gets the current state of the asynchron image acquisition.
        /// </summary>
        public NcCameraDeviceDigitizeAsynchronousStateInfo CameraAcquisitionState
        {
            get { return m_CameraAcquisitionState; }

        }
        /// <summary>
        /// An already open device counts as success and only logs information. Otherwise an
        /// exception from open() becomes a false result plus an error entry.
        /// </summary>
        public bool Open()
        {
            LastErrorMessage = string.Empty;            
            if (m_mvDevice.isOpen)
            {
                LastErrorMessage = this.GetType().Name + " Open() | Device(" + m_mvDevice.serial.readS() + ", " + m_mvDevice.product.readS() + ") already open.";
                if(m_eventLogAccess != null) m_eventLogAccess.AddInformation(this, LastErrorMessage);
                return true;
            }
            try
            {
                m_mvDevice.open();
                return true;
            }
            catch (Exception e)
            {
                LastErrorMessage = this.GetType().Name + " Open() | " + e.Message;
                if (m_eventLogAccess != null) m_eventLogAccess.AddError(this, LastErrorMessage);
                return false;                
            }
            
        }
        /// <summary>
        /// Returns true only when it actually closed an open device. That path also drops the
        /// reference, so a second Close returns false at the null check.
        /// </summary>
        public bool Close()
        {
            if (m_mvDevice == null) return false;
            if (m_mvDevice.isOpen)
            {
                m_mvDevice.close();
                m_mvDevice = null;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Closes an open device, pauses 500 ms, then reopens it. An exception from open() is kept
        /// in LastErrorMessage and thrown on, not turned into false.
        /// </summary>
        public bool Reset()
        {
            LastErrorMessage = string.Empty;
            if (m_mvDevice.isOpen)
            {
                m_mvDevice.close();
                Thread.Sleep(500);                
            }
            if (!m_mvDevice.isOpen)
            {
                try { m_mvDevice.open(); }
                catch (Exception e) { LastErrorMessage = e.Message; throw e; }               
            }
            if (m_mvDevice.isOpen)
            {
                LastErrorMessage = this.GetType().Name + " | Device(" + m_mvDevice.serial.readS() + ", " + m_mvDevice.product.readS() + ") successul opened.";
                if (m_eventLogAccess != null) m_eventLogAccess.AddInformation(this, LastErrorMessage);
                return true;
            }            
            // Reached only when open() returned without throwing but the device still reports
            // closed; the text is appended to what LastErrorMessage already holds.
            LastErrorMessage = LastErrorMessage + this.GetType().Name + " | Device could not be opened after reset.";
            if (m_eventLogAccess != null) m_eventLogAccess.AddError(this, LastErrorMessage);
            return false;
        }
        /// <summary>
        /// Maps the bytes per pixel cached by GetRequestInfo. Both 1 and 3 report unsigned 8-bit
        /// data, so 3 bytes per pixel reads as three 8-bit values. A value of 2, or any other
        /// value, throws NotSupportedException.
        /// </summary>
        public NcCameraDevicePixelDataTypeInfo GetPixelDataType()
        {
            switch (this.m_BytesPerPixel)
            {
                case 3:
                case 1:
                    return NcCameraDevicePixelDataTypeInfo.Unsigned8BitData;
                case 2:
                default:
                    throw new NotSupportedException("The bytes per pixel \"" + this.m_BytesPerPixel + "\" is not supported.");
            }
        }
        /// <summary>
        /// Maps the cached buffer pixel format: the four RGB variants give RGB24, mono8 gives Gray
        /// and YUV422Packed is reported as planar colour; any other format throws.
        /// </summary>
        public NcCameraDeviceColorTypeInfo GetColorType()
        {
            switch (this.m_ImageBufferPixelFormat)
            {
                case ImageBufferPixelFormat.RGB888Packed:
                case ImageBufferPixelFormat.BGR888Packed:
                case ImageBufferPixelFormat.RGBx888Packed:
                case ImageBufferPixelFormat.RGBx888Planar:
                    return NcCameraDeviceColorTypeInfo.Color_RGB24;
                case ImageBufferPixelFormat.mono8:
                    return NcCameraDeviceColorTypeInfo.Gray;
                case ImageBufferPixelFormat.YUV422Packed:
                    return NcCameraDeviceColorTypeInfo.Color_Planar;
                default:
                    throw new NotSupportedException("The pixel format \"" + m_ImageBufferPixelFormat.ToString() + "\" is not supported.");
            }
        }
        /// <summary>
        /// Width and height come from the dummy request read during initialisation, and they change
        /// only when GetRequestInfo runs again.
        /// </summary>
        public int FrameSizeX()
        {
            return m_ImageWidth;
        }
        public int FrameSizeY()
        {
            return m_ImageHeight;
        }
        public NcCameraDeviceScanTypeInfo GetScanType()
        {
            return m_ScanTypeInfo;
        }
        public NcCameraDeviceBusTypeInfo GetBusType()
        {
            return m_BusType;
        }
        /// <summary>
        /// Set by GetDeviceInfo: the current IP address text for the family that has that setting
        /// when it is valid, otherwise a fixed label.
        /// </summary>
        public string GetCommunicationIdentifier()
        {
            return m_CommunicationIdentifier;
        }
        /// <summary>
        /// Unlocks the request held from the last capture before replacing it, queues one capture
        /// and blocks up to maxWaitTime_ms for it.
        /// </summary>
        public bool DigitizeSynchronous()
        {            
            if (this.tmpRequest != null)
            {
                this.tmpRequest.imageRequestUnlock();
                this.tmpRequest = null;
            }     
            functionInterface.imageRequestSingle();
            tmpRequestNr = functionInterface.imageRequestWaitFor(maxWaitTime_ms);
            // A negative number means that no request came back in time, so there is none to fetch.
            if (tmpRequestNr < 0)
            {
                WriteLog(TStatusText.Error, "DigitizeSynchronous() [" + m_mvDevice.product.readS() + "] No image within " + maxWaitTime_ms + " ms.");
                return false;
            }
            // The fetched request stays in tmpRequest until the next capture or completion unlocks
            // it, so GetImageFrame can copy from its image memory in between.
            tmpRequest = functionInterface.getRequest(tmpRequestNr);
            // The result is true only for the mono8 and RGBx888Planar formats. The size computed
            // here goes to tmpImageSize, while GetImageFrame copies using the request's own
            // imageSize.
            return this.GetImageSize(ref tmpRequest, out tmpImageSize);
        }
        /// <summary>
        /// objImageFrame must hold a byte[], because the cast throws otherwise. Take a request
        /// reporting an imageSize of 307200 and a 300000-byte buffer: only 300000 bytes are copied.
        /// </summary>
        public bool GetImageFrame(ref object objImageFrame)
        {
            LastErrorMessage = string.Empty;
            // Only a request whose result is OK is copied; a missing or failed request logs and
            // returns false, so the host's buffer is left as it was.
            if (tmpRequest != null && (tmpRequest.requestResult.read() == ellevo.acquire.RequestResult.OK))
            {
                
                // WriteLog drops messages with NotSet status, so this trace text never reaches the
                // event log.
                WriteLog(TStatusText.NotSet,
                         "GetImageFrame() [" + m_mvDevice.product.readS() + "] Tmp. RequestNr: " + tmpRequest.requestNr);
                // Copies the request's image size, or the length of the host buffer where that is
                // smaller, so the copy never reads past the driver's image memory.
                Marshal.Copy(tmpRequest.imageData.read(), (byte[])objImageFrame, 0, Math.Min(tmpRequest.imageSize.read(), ((byte[])objImageFrame).Length));
                return true;
            }
            if (tmpRequest == null)
            {
                WriteLog(TStatusText.Error, 
                         "GetImageFrame() [" + m_mvDevice.product.readS() + "] Request [" + this.tmpRequestNr + "] empty.");
                return false;
            }
            if (tmpRequest.requestResult.read() != ellevo.acquire.RequestResult.OK) 
            {
                WriteLog(TStatusText.Warning, 
                         "GetImageFrame() [" + m_mvDevice.product.readS() + "] Request [" + tmpRequestNr + "] corrupted.");
                return false;
            }
            return false;                    
        }
        /// <summary>
        /// Show opens the dialog modelessly, so the method returns true at once while the dialog
        /// keeps working on the same device reference.
        /// </summary>
        public bool GetTestDialog()
        {
            welbeRo.acquire.NcDialog.DeviceTestDialog dlg = new welbeRo.acquire.NcDialog.DeviceTestDialog();
            dlg.SetDevice(ref this.m_mvDevice);
            dlg.Show();
            return true;
        }
        /// <summary>
        /// Queues one request without waiting; the state stays Started until a poll sees a finished
        /// request.
        /// </summary>
        public void BeginAsynchronousAcquisition()
        {
            functionInterface.imageRequestSingle();
            m_CameraAcquisitionState = NcCameraDeviceDigitizeAsynchronousStateInfo.AsynchronousAcquisitionStarted;
        }
        /// <summary>
        /// Each poll in the Started state waits at most 1 ms. Once a request number of 0 or more
        /// comes back, it is stored in tmpRequestNr and the state becomes InProgress. Later polls
        /// return InProgress without waiting again.
        /// </summary>
        public NcCameraDeviceDigitizeAsynchronousStateInfo ReturnAsynAcquisitionState()
        {
            if(m_CameraAcquisitionState == NcCameraDeviceDigitizeAsynchronousStateInfo.AsynchronousAcquisitionStarted)
            {
                this.tmpRequestNr = functionInterface.imageRequestWaitFor(1);
                if(tmpRequestNr > -1)
                    m_CameraAcquisitionState = NcCameraDeviceDigitizeAsynchronousStateInfo.AsynchronousAcquisitionInProgress;
            }            
            return m_CameraAcquisitionState; 

        }
        /// <summary>
        /// Relies on tmpRequestNr from a poll that returned InProgress, because that number selects
        /// the request fetched into tmpRequest.
        /// </summary>
        public void CompleteAsynchronousAcquisition()
        {
            if (this.tmpRequest != null)
            {
                this.tmpRequest.imageRequestUnlock();
                this.tmpRequest = null;
            }
            this.tmpRequest = functionInterface.getRequest(tmpRequestNr);
            m_CameraAcquisitionState = NcCameraDeviceDigitizeAsynchronousStateInfo.NoAcquisition;
        }
        /// <summary>
        /// Resets the request queue and returns the state to NoAcquisition; tmpRequest and
        /// tmpRequestNr are left as they were.
        /// </summary>
        public void AbortAsynchronousAcquisition()
        {            
            functionInterface.imageRequestReset(0);
            m_CameraAcquisitionState = NcCameraDeviceDigitizeAsynchronousStateInfo.NoAcquisition;
        }            
        public void Dispose()
        {
            try
            {
                // The device is closed only if it is open (Close may have let it go already), but
                // the reference is always dropped afterwards.
                if (m_mvDevice != null && m_mvDevice.isOpen) m_mvDevice.close();
                m_mvDevice = null;    
            }
            catch(Exception e)
            {
                throw e;
            }
        }
        #region private functions
        /// <summary>
        /// Returns true only when it opened the device itself and finished setup. It returns false
        /// for a device that was already open and when the fallback property lookup fails.
        /// </summary>
        private bool InitializeDevice(ref ellevo.acquire.Device device)
        {
            // An already open device is not initialised again: its format is left as it is, but
            // this instance still takes its own function interface and the image and device info.
            if (device.isOpen)
            {                
                if (m_eventLogAccess != null) m_eventLogAccess.AddWarning(this, this.GetType().Name + " | [" + device.serial.readS() + "] " + m_mvDevice.product.read() + " already open, therefore should be already initilized.");
                this.functionInterface = device.getFunctionInterface();
                GetRequestInfo();
                GetDeviceInfo();
                return false;
            }
            // For GigE devices, the interface layout is switched to GenICam while the device is
            // still closed, and only when it is writable and not already GenICam.
            if (device.isGigEDevice && device.interfaceLayout.read() != ellevo.acquire.DeviceInterfaceLayout.GenICam && device.interfaceLayout.isWritable) 
            {
                device.interfaceLayout.write(ellevo.acquire.DeviceInterfaceLayout.GenICam);
            }
            device.open();

                try
                {    
                ImageDestination id = device.getImageDestination();
                // Pixel format steering runs only when the destination format is none of the four
                // accepted ones and its translation dictionary has entries. Take a device whose
                // dictionary lists both names: it ends at RGBx888Planar. A device that lists only
                // mono8 ends at mono8.
                if (id.pixelFormat.read() != ImageDestinationPixelFormat.RGB888Packed &&
                    id.pixelFormat.read() != ImageDestinationPixelFormat.mono8 &&
                    id.pixelFormat.read() != ImageDestinationPixelFormat.RGBx888Planar &&
                    id.pixelFormat.read() != ImageDestinationPixelFormat.raw &&
                    id.pixelFormat.dictSize != 0)
                    {
                        // The loop does not stop at a match; it writes each time the name is found
                        // and the property is writable.
                        for (int i = 0; i < id.pixelFormat.dictSize; ++i)
                        {                                                                                                   
                            if (id.pixelFormat.getTranslationDictString(i) == "RGBx888Planar" && id.pixelFormat.isWritable)
                            {
                                id.pixelFormat.write(ellevo.acquire.ImageDestinationPixelFormat.RGBx888Planar);                                
                            }                            
                        }
                        // mono8 is tried only when the first pass left the format at something
                        // other than RGBx888Planar.
                        if(id.pixelFormat.read() != ImageDestinationPixelFormat.RGBx888Planar)
                        {
                            for (int i = 0; i < id.pixelFormat.dictSize; ++i)
                            { 
                                if (id.pixelFormat.getTranslationDictString(i) == "mono8" && id.pixelFormat.isWritable)
                                {
                                    id.pixelFormat.write(ellevo.acquire.ImageDestinationPixelFormat.mono8);
                                }                            
                            }
                        }
                    }                              
                }
                catch
                {                
                    // Any exception thrown while steering lands here. The property is looked up by
                    // name through a provider chosen by family string, and the values read below
                    // are discarded. So this path only checks that the property exists with an int
                    // or int64 type.
                    ellevo.acquire.Component component;
                    m_propProviderBase = device.family.readS() == "mvBlueFOX" ? new Property.PropertyProviderBlueFOX(ref device) : new Property.PropertyProviderBase(ref device);
                    if (!m_propProviderBase.GetPropertyFromName("PixelFormat", "ImageDestination", out component))
                    {
                        m_eventLogAccess.AddError(this, this.GetType().Name + " | InitializeDevice() \nCould not find ImageDestination -> PixelFormat.\nMethod aborted.");
                        return false;
                    }
                    //Look at the type to obtain a typed PropertyI or PropertyI64 object
                    switch (component.type.ToString())
                    {
                        case "propInt":
                            ellevo.acquire.EnumPropertyI<int> tmpPropI = (ellevo.acquire.PropertyI)component;
                            tmpPropI.read();
                            break;
                        case "propInt64":
                            ellevo.acquire.EnumPropertyI64<long> tmpPropI64 = (ellevo.acquire.PropertyI64)component;
                            tmpPropI64.read();
                            break;
                        default:
                            m_eventLogAccess.AddError(this, this.GetType().Name + " | InitializeDevice() " + component.type.ToString() + " not supported.");
                            return false;
                    }//end of switch (component.type.ToString())
                }//end of catch
                    
                // Each of these is fetched only when still null, so running InitializeDevice again
                // on the same instance keeps the objects it already has.
                if (functionInterface == null) this.functionInterface = device.getFunctionInterface();
                if (systemSettings == null) this.systemSettings = device.getSystemSettings();
                if (statistics == null) statistics = new Statistics(device);                                                                            
                
                GetRequestInfo();
                GetDeviceInfo();
                
                return true;
        }// end of InitializeDevice()
        /// <summary>
        /// Caches bytes per pixel, buffer pixel format, width, height and channel count from the
        /// function interface's dummy request, then resets and unlocks that request.
        /// functionInterface must be set first, as InitializeDevice does on both of its paths.
        /// </summary>
        public void GetRequestInfo()
        {
            ellevo.acquire.Request dummyRequest = functionInterface.dummyRequest;
            m_BytesPerPixel = dummyRequest.imageBytesPerPixel.read();
            m_ImageBufferPixelFormat = dummyRequest.imagePixelFormat.read();
            m_ImageWidth = dummyRequest.imageWidth.read();
            m_ImageHeight = dummyRequest.imageHeight.read();
            m_channelCount = dummyRequest.imageChannelCount.read();                                    
            functionInterface.imageRequestReset(dummyRequest.requestNr);
            dummyRequest.imageRequestUnlock();
        }
        /// <summary>
        /// Picks bus type and communication identifier by the device family string, with one
        /// fallback for unknown families; every branch sets the scan type to NotSpecified.
        /// </summary>
        private void GetDeviceInfo()
        {
            if (m_mvDevice.family.readS() == "mvBlueFOX")
            {                
                m_ScanTypeInfo = NcCameraDeviceScanTypeInfo.NotSpecified;
                m_BusType = NcCameraDeviceBusTypeInfo.USB;
                m_CommunicationIdentifier = "Not Supported";                
                return;
            }
            if (m_mvDevice.family.readS() == "mvBlueCOUGAR")
            {
                m_ScanTypeInfo = NcCameraDeviceScanTypeInfo.NotSpecified;
                m_BusType = NcCameraDeviceBusTypeInfo.GigaEthernet;                
                // Reads the current IP address setting; when the property is not valid, the
                // identifier names the interface layout instead.
                ellevo.acquire.PropertyI ip = new ellevo.acquire.PropertyI(m_mvDevice, ellevo.acquire.DeviceListType.setting, "GevCurrentIPAddress");                
                if (ip.isValid)
                {
                    m_CommunicationIdentifier = ip.readS();                
                    return;
                }
                else
                {
                    m_CommunicationIdentifier = "Not Supported: Interface = " + m_mvDevice.interfaceLayout.readS();
                    return;
                }
            }
            if (m_mvDevice.family.readS() == "mvVirtualDevice")
            {
                m_ScanTypeInfo = NcCameraDeviceScanTypeInfo.NotSpecified;
                m_BusType = NcCameraDeviceBusTypeInfo.Special;
                m_CommunicationIdentifier = "Virtual";
                return;
            }
            else
            {
                m_ScanTypeInfo = NcCameraDeviceScanTypeInfo.NotSpecified;
                m_BusType = NcCameraDeviceBusTypeInfo.Special;
                m_CommunicationIdentifier = "Not Supported";
                return;
            }
        }
        /// <summary>
        /// The size is height × width × channel count for both accepted formats. For example, 480 ×
        /// 640 × 1 gives 307200 for mono8, and 480 × 640 × 3 gives 921600 if a planar request
        /// reports three channels. Any other format throws inside the try and becomes an error
        /// entry, -1 and false.
        /// </summary>
        private bool GetImageSize(ref ellevo.acquire.Request req, out int imageSize)
        {
            try
            {
                switch (req.imagePixelFormat.read())
                {       
                    case ellevo.acquire.ImageBufferPixelFormat.mono8:
                        imageSize = req.imageHeight.read() * req.imageWidth.read() * req.imageChannelCount.read();
                        return true;
                    case ellevo.acquire.ImageBufferPixelFormat.RGBx888Planar:                                                
                        imageSize = req.imageHeight.read() * req.imageWidth.read() * req.imageChannelCount.read();
                        return true;
                    default:
                        throw new NotSupportedException("The pixel format \"" + req.imagePixelFormat.readS() + "\" is not supported.");
                }
            }
            catch (Exception e)
            {
                // The message names DigitizeSynchronous because that is the only caller.
                if (m_eventLogAccess != null) m_eventLogAccess.AddError(this, this.GetType().Name + " DigitizeSynchronous() | " + e.Message);
                imageSize = -1;
                return false;
            }            
        }
        /// <summary>
        /// Info, Warning and Error go to the matching log method. NotSet or any other value writes
        /// nothing, and nothing is written when no log was given.
        /// </summary>
        private void WriteLog(TStatusText status, string text)
        {
            if (m_eventLogAccess != null)
            {
                switch (status)
                {
                    case TStatusText.NotSet:
                        break;
                    case TStatusText.Info:
                        m_eventLogAccess.AddInformation(this, text);
                        break;
                    case TStatusText.Warning:
                        m_eventLogAccess.AddWarning(this, text);
                        break;
                    case TStatusText.Error:
                        m_eventLogAccess.AddError(this, text);
                        break;
                }
            }
        }
        #endregion
        #region private variables
        /// <summary>
        /// 50000 ms, so a synchronous capture can block for up to 50 seconds.
        /// </summary>
        private const int maxWaitTime_ms = 50000;
        private int m_BytesPerPixel;
        private ImageBufferPixelFormat m_ImageBufferPixelFormat;
        private int m_ImageWidth;
        private int m_ImageHeight;
        private int m_channelCount;

        private NcCameraDeviceScanTypeInfo m_ScanTypeInfo;
        private NcCameraDeviceBusTypeInfo m_BusType;

        private INcDeviceEventLogAccess m_eventLogAccess;
        private NcCameraDeviceDigitizeAsynchronousStateInfo m_CameraAcquisitionState;

        private string m_CommunicationIdentifier;

        private Property.PropertyProviderBase m_propProviderBase;

        private ellevo.acquire.FunctionInterface functionInterface;
        private ellevo.acquire.SystemSettings systemSettings;
        private ellevo.acquire.Statistics statistics;
        /// <summary>
        /// The request last fetched by DigitizeSynchronous or CompleteAsynchronousAcquisition; it
        /// stays locked until replaced and is what GetImageFrame copies from.
        /// </summary>
        private ellevo.acquire.Request tmpRequest;
        /// <summary>
        /// -1 until a request number is known; a negative number from imageRequestWaitFor means no
        /// request finished in time.
        /// </summary>
        private int tmpRequestNr = -1;
        /// <summary>
        /// Written by GetImageSize, and -1 when nothing was measured or the format was not
        /// supported.
        /// </summary>
        private int tmpImageSize = -1;
        #endregion

        string m_Alias;
        int m_tempDeviceId;
        /// <summary>
        /// Passed by ref to the test dialog, and set to null by Close and Dispose.
        /// </summary>
        ellevo.acquire.Device m_mvDevice;
    }
}
