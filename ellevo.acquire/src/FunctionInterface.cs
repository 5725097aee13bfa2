using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ellevo.acquire
{
    /// <summary>
    /// A class for accessing the SDK through an easy-to-use interface.
    /// </summary>
    /// <remarks>
    /// Image requests, request objects, settings and image request controls of one device are accessed
    /// through an instance of this class.
    /// If a driver call returns a value less than zero, an <see cref="AcquireDevMgrException"/> is thrown.
    /// </remarks>
    public sealed class FunctionInterface
    {
        #region pinvoke
        /// <summary>
        /// Every native call in this class returns a DevMgrError, and a value below zero means the
        /// call failed.
        /// </summary>
        [DllImport("mvDeviceManager.dll", EntryPoint = "DMR_ImageRequestReset")]
        static extern DevMgrError DMR_ImageRequestReset(int hDrv, int requestCtrl, int mode);

        [DllImport("mvDeviceManager.dll", EntryPoint = "DMR_ImageRequestSingle")]
        unsafe static extern DevMgrError DMR_ImageRequestSingle(int hDrv, int requestCtrl, int* pRequestUsed);

        [DllImport("mvDeviceManager.dll", EntryPoint = "DMR_ImageRequestWaitFor")]
        unsafe static extern DevMgrError DMR_ImageRequestWaitFor(int hDrv, int timeout_ms, int queueNr, int* requestNr);
        #endregion

        /// <returns>The <i>i</i>-th <see cref="Request"/>.</returns>
        public Request this[int requestNr] {
            // This reads the cached request list without refreshing it first. Use getRequest when
            // the device may have changed its request count since the last refresh.
            get {
                return requests[requestNr];
            }
        }

        /// <returns>The maximum number of request objects of a device specific instance.</returns>
        public int maxRequestCount
        {
            get
            {
                // If the RequestCount property has no maximum, int.MaxValue is returned to mean
                // there is no known upper bound.
                if (!requestCount.hasMaxVal)
                {
                    return int.MaxValue;
                }
                return requestCount.maxVal;
            }
        }

        /// <returns>A <see cref="ReadOnlyCollection{T}"/> of strings that represent the names of all setting objects.</returns>
        public ReadOnlyCollection<string> availableSettings
        {
            get {
                // updateSettings rebuilds the name list only when the driver's change counter has
                // moved. Repeated reads therefore cost one counter query each.
                updateSettings();
                return settings.AsReadOnly();
            }
        }

        /// <returns>A <see cref="ReadOnlyCollection{T}"/> of strings that represent the names of all image request control objects.</returns>
        public ReadOnlyCollection<string> availableImageRequestControls
        {
            get
            {
                // The list is refreshed in the same way as availableSettings, keyed on the request
                // control list's change counter.
                updateImageRequestControls();
                return imageRequestControls.AsReadOnly();
            }
        }

        /// <summary>
        /// Acquires an unspecific image using the default <see cref="ImageRequestControl"/> object.
        /// </summary>
        /// <remarks>
        /// This property behaves like <see cref="getDummyRequest(ImageRequestControl)"/> called with <c>null</c>.
        /// </remarks>
        public Request dummyRequest
        {
            get
            {
                // Each read captures a new image. It is not a cached value.
                return getDummyRequest(null);
            }
        }

        /// <summary>
        /// Acquires an unspecific image using the default <see cref="ImageRequestControl"/> object and creates an
        /// <see cref="ImageBuffer"/> object upon it.
        /// </summary>
        /// <remarks>
        /// This property behaves like <see cref="getDummyImageBuffer(ImageRequestControl)"/> called with <c>null</c>.
        /// </remarks>
        public ImageBuffer dummyImageBuffer
        {
            get
            {
                // Each read captures a new image and unlocks its request before returning.
                return getDummyImageBuffer(null);
            }
        }

        /// <summary>
        /// Resets image request control object.
        /// </summary>
        /// <remarks>
        /// Method reset <see cref="Component"/> <see cref="DeviceListType.requestCtrl"/> <i>requestCtrlNr</i>.
        /// </remarks>
        /// <param name="requestCtrlNr">The number of the image request control to configure.</param>
        /// <exception cref="AcquireDevMgrException">Thrown, if method <c>DMR_ImageRequestReset()</c> failed.</exception>
        public void imageRequestReset(int requestCtrlNr)
        {
            DevMgrError res;
            // The third argument is always 0 here, so callers cannot choose a reset mode.
            if ((res = DMR_ImageRequestReset(device.hDrv, requestCtrlNr, 0)) < 0)
            {
                throw new AcquireDevMgrException(res, "DMR_ImageRequestReset", device);
            }
        }

        /// <summary>
        /// Acquire single image.
        /// </summary>
        /// <remarks>
        /// This method takes a single image from the video capture device with the settings provided in the referenced image acquisition configuration. At least one
        /// image request is required in the specified image acquisition configuration to make this work.
        /// </remarks>
        /// <exception cref="AcquireDevMgrException">Thrown, if method <c>DMR_ImageRequestSingle()</c> failed.</exception>
        unsafe void imageRequestSingle(int hObj)
        {
            DevMgrError res;
            // A null pointer tells the driver not to report which request it used. Use the
            // out-parameter overload when the request number is needed.
            if ((res = DMR_ImageRequestSingle(device.hDrv, hObj, null)) < 0)
            {
                throw new AcquireDevMgrException(res, "DMR_ImageRequestSingle", device);
            }
        }

        /// <summary>
        /// Acquire single image using the default <see cref="ImageRequestControl"/> object.
        /// </summary>
        /// <exception cref="AcquireDevMgrException">Thrown, if method <c>DMR_ImageRequestSingle()</c> failed.</exception>
        public void imageRequestSingle()
        {
            // Handle 0 selects the device's default image request control.
            imageRequestSingle(0);
        }

        /// <summary>
        /// Acquire single image.
        /// </summary>
        /// <remarks>
        /// This method takes a single image from the video capture device with the settings provided in the referenced image acquisition configuration. At least one
        /// image request is required in the specified image acquisition configuration to make this work.
        /// If <paramref name="imageRequestControl"/> is <c>null</c>, the default object is used.
        /// </remarks>
        /// <param name="imageRequestControl">Object representing the settings to be used for this request.</param>
        /// <exception cref="AcquireDevMgrException">Thrown, if method <c>DMR_ImageRequestSingle()</c> failed.</exception>
        public void imageRequestSingle(ImageRequestControl imageRequestControl)
        {
            // Null is mapped to handle 0, the default control, so callers need not fetch it
            // themselves.
            imageRequestSingle(imageRequestControl == null ? 0 : imageRequestControl.maskedHObj);
        }

        /// <summary>
        /// Acquire single image.
        /// </summary>
        /// <remarks>
        /// This method takes a single image from the video capture device with the settings provided in the referenced image acquisition configuration. At least one
        /// image request is required in the specified image acquisition configuration to make this work.
        /// </remarks>
        /// <param name="requestUsed">Request number of the request that has been issued by this call is returned.</param>
        /// <exception cref="AcquireDevMgrException">Thrown, if method <c>DMR_ImageRequestSingle()</c> fails.</exception>
        unsafe void imageRequestSingle(int handle, out int requestUsed)
        {
            DevMgrError res;
            int reqUsed;
            // The address of a stack local is passed. This is valid because the driver writes it
            // before the call returns.
            if ((res = DMR_ImageRequestSingle(device.hDrv, handle, &reqUsed)) < 0)
            {
                throw new AcquireDevMgrException(res, "DMR_ImageRequestSingle", device);
            }
            // requestUsed is assigned only on success. On failure the exception leaves it
            // unassigned for the caller.
            requestUsed = reqUsed;
        }

        /// <summary>
        /// Acquire single image using the default <see cref="ImageRequestControl"/> object.
        /// </summary>
        /// <param name="requestUsed">Request number of the request that has been issued by this call is returned.</param>
        /// <exception cref="AcquireDevMgrException">Thrown, if method <c>DMR_ImageRequestSingle()</c> fails.</exception>
        public void imageRequestSingle(out int requestUsed)
        {
            imageRequestSingle(0, out requestUsed);
        }

        /// <summary>
        /// Acquire single image.
        /// </summary>
        /// <remarks>
        /// This method takes a single image from the video capture device with the settings provided in the referenced image acquisition configuration. At least one
        /// image request is required in the specified image acquisition configuration to make this work.
        /// </remarks>
        /// <param name="imageRequestControl">Object representing the settings to be used for this request.</param>
        /// <param name="requestUsed">Request number of the request that has been issued by this call is returned.</param>
        /// <exception cref="AcquireDevMgrException">Thrown, if method <c>DMR_ImageRequestSingle()</c> failed.</exception>
        public void imageRequestSingle(ImageRequestControl imageRequestControl, out int requestUsed)
        {
            imageRequestSingle(imageRequestControl.maskedHObj, out requestUsed);
        }

        /// <summary>
        /// The command waits until a requested image is ready.
        /// </summary>
        /// <remarks>
        /// Method returns when result is available (image is captured)
        /// or at the latest after timeOut milliseconds have elapsed.
        /// </remarks>
        /// <param name="timeout_ms">Timeout value in milliseconds.</param>
        /// <returns>The request number of the request that has been returned from the video capture device, or -1 if
        /// the wait failed.</returns>
        public unsafe int imageRequestWaitFor(int timeout_ms)
        {
            int requestNr;
            DevMgrError res;

            // Only queue 0 is waited on. Any failure, not just a timeout, is reported as -1
            // instead of an exception, so callers must check the sign.
            if ((res = DMR_ImageRequestWaitFor(device.hDrv, timeout_ms, 0, &requestNr)) < 0)
            {
                Trace.TraceError("timeout for device {0}: DMR_ImageRequestWaitFor returned after {1} ms", device, timeout_ms);
                requestNr = -1;
            }
            return requestNr;
        }

        /// <summary>
        /// The command waits until a requested image is ready.
        /// </summary>
        /// <remarks>
        /// The <see cref="Request"/> belonging to the returned request number is passed back in <paramref name="request"/>.
        /// </remarks>
        /// <param name="timeout_ms">Timeout value in milliseconds.</param>
        /// <param name="request">The <see cref="Request"/> that has been returned from the video capture device.</param>
        /// <exception cref="AcquireDevMgrException">Thrown, if method <c>DMR_ImageRequestWaitFor()</c> failed.</exception>
        /// <exception cref="AcquireRequestResultException">Thrown if <see cref="Request.requestResult"/> is not OK.</exception>
        public unsafe void imageRequestWaitFor(int timeout_ms, out Request request)
        {
            int requestNr;
            DevMgrError res;

            // This overload throws instead of returning -1, so the out request is only ever set
            // from a valid request number.
            res = DMR_ImageRequestWaitFor(device.hDrv, timeout_ms, 0, &requestNr);
            if (res < 0)
            {
                throw new AcquireDevMgrException(res, "DMR_ImageRequestWaitFor", device);
            }
            // getRequest refreshes the cached list first. This covers a request number above the
            // count seen at construction.
            request = getRequest(requestNr);
            // A successful wait can still carry a failed capture, so the result is checked
            // separately from the driver return code.
            if ((RequestResult)request.requestResult != RequestResult.OK)
            {
                request.imageRequestUnlock();
                throw new AcquireRequestResultException((RequestResult)request.requestResult, "DMR_ImageRequestWaitFor returned DMR_NO_ERROR, but request.requestResult", device);
            }
            // The state check comes after the result check, so a failed capture reports its
            // RequestResult rather than the state.
            if ((RequestState)request.requestState != RequestState.ready)
            {
                request.imageRequestUnlock();
                throw new Exception("Wrong request state for device " + device + ": " + (string)request.requestState);
            }
        }

        /// <summary>
        /// The command waits until a requested image is ready.
        /// </summary>
        /// <remarks>
        /// Method returns if result is available (image is captured) or at the latest after timeout_ms milliseconds have elapsed.
        /// </remarks>
        /// <param name="requestNr">Reference to the request number of the request.</param>
        /// <returns><c>true</c> if the function succeeds.
        /// <c>false</c> if time out has elapsed and request is not ready.
        /// In this case <paramref name="requestNr"/> is undefined.</returns>
        public bool imageRequestWaitFor(int timeout_ms, out int requestNr)
        {
            requestNr = imageRequestWaitFor(timeout_ms);
            // A negative value is the failure marker from the int overload. Any non-negative value
            // is a valid request number.
            return requestNr >= 0;
        }

        /// <summary>
        /// Acquires an unspecific image using the capture settings of a specific <see cref="ImageRequestControl"/>
        /// instance.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method switches the mode of the passed <see cref="ImageRequestControl"/> to trial and restores
        /// the old mode afterwards.
        /// This also means that concurrent calls to this method and the capture using the passed
        /// <see cref="ImageRequestControl"/> should be prevented.
        /// </para>
        /// </remarks>
        /// <param name="irc">The <see cref="ImageRequestControl"/> whose settings will be used for the image
        /// acquisition. If this parameter is <c>null</c>, the default object of the device is used.</param>
        /// <returns>A suitable <see cref="Request"/> object with information about the captured image.</returns>
        public Request getDummyRequest(ImageRequestControl irc)
        {
            // Null selects the device's default control, matching the dummyRequest property.
            if (irc == null)
            {
                irc = device.getImageRequestControl();
            }
            Request result;
            // The mode is read before switching to trial so it can be restored on both the success
            // and the failure path.
            ImageRequestControlMode saved = (ImageRequestControlMode)irc.mode;
            irc.mode.write(ImageRequestControlMode.trial);
            try
            {
                imageRequestSingle(irc);
                // -1 is passed as the timeout, and the result and state checks of that overload
                // apply.
                imageRequestWaitFor(-1, out result);
            }
            catch (Exception e)
            {
                // The mode is restored before rethrowing so the control is not left in trial mode
                // after a failed capture.
                irc.mode.write(saved);
                throw e;
            }
            irc.mode.write(saved);
            // The returned request is still locked. The caller must unlock it, as imageFooterSize
            // does.
            return result;
        }

        /// <summary>
        /// Acquires an unspecific image using the capture settings of a specific <see cref="ImageRequestControl"/>
        /// instance and creates an <see cref="ImageBuffer"/> object upon it.
        /// </summary>
        /// <remarks>
        /// This method switches the mode of the passed <see cref="ImageRequestControl"/> to trial and restores
        /// the old mode afterwards. The request used for the acquisition is unlocked before the method returns.
        /// </remarks>
        /// <param name="irc">The <see cref="ImageRequestControl"/> whose settings will be used for the image
        /// acquisition. If this parameter is <c>null</c>, the default object of the device is used.</param>
        /// <returns>A suitable <see cref="ImageBuffer"/> object with information about the captured image.</returns>
        public ImageBuffer getDummyImageBuffer(ImageRequestControl irc)
        {
            if (irc == null)
            {
                irc = device.getImageRequestControl();
            }
            // As in getDummyRequest, the current mode is saved before the switch to trial.
            ImageRequestControlMode saved = (ImageRequestControlMode)irc.mode;
            irc.mode.write(ImageRequestControlMode.trial);
            try
            {
                imageRequestSingle(irc);
            }
            catch (Exception e)
            {
                irc.mode.write(saved);
                throw e;
            }
            // The wait sits outside the try block. Only a failed imageRequestSingle restores the
            // mode through the catch path.
            int requestNr = imageRequestWaitFor(-1);
            irc.mode.write(saved);
            if (requestNr < 0)
            {
                throw new AcquireDevMgrException(DevMgrError.DEV_WAIT_FOR_REQUEST_FAILED, "DMR_ImageRequestWaitFor", device);
            }
            // The buffer is built before the unlock, because an unlocked request may be
            // overwritten by the driver.
            ImageBuffer result = new ImageBuffer(device, requestNr);
            // This uses the cached list directly, without the refresh that getRequest performs.
            requests[requestNr].imageRequestUnlock();
            return result;
        }

        /// <summary>
        /// Check if request was done successfully.
        /// </summary>
        /// <remarks>
        /// This method checks if request <see cref="Request.requestResult"/> of the <see cref="Request"/> is OK.
        /// </remarks>
        /// <param name="p">The request for which <see cref="Request.requestResult"/> is checked.</param>
        /// <returns><c>true</c> if the function succeeds.
        /// <c>false</c> otherwise.</returns>
        [Obsolete("Better use Request.isOK", true)]
        public static bool isRequestOK(Request p)
        {
            // A request counts as OK only when its result equals RequestResult.OK exactly.
            return (RequestResult)p.requestResult == RequestResult.OK;
        }

        /// <summary>
        /// Configures the settings for the next image to be captured according to a specific <see cref="Request"/>
        /// instance.
        /// </summary>
        /// <param name="request">Request for which configuration is done.</param>
        [Obsolete("Better use Request.imageRequestConfigure()", true)]
        public void imageRequestConfigure(Request request)
        {
            request.imageRequestConfigure();
        }

        /// <summary>
        /// Unlocks <see cref="Request"/> (i.e. request is no longer protected from being overwritten).
        /// </summary>
        /// <param name="requestNr">Request number of the request to be unlocked.</param>
        [Obsolete("Better use Request.imageRequestUnlock()", true)]
        public void imageRequestUnlock(int requestNr)
        {
            requests[requestNr].imageRequestUnlock();
        }

        [Obsolete("Better use the same method of class Device", true)]
        public void loadSetting(string name)
        {
            device.loadSetting(name);
        }

        [Obsolete("Better use the same method of class Device", true)]
        public void loadSetting(string name, StorageFlag storageflags)
        {
            device.loadSetting(name, storageflags);
        }

        [Obsolete("Better use the same method of class Device", true)]
        public void loadSetting(string name, StorageFlag storageflags, Scope scope)
        {
            device.loadSetting(name, storageflags, scope);
        }

        [Obsolete("Better use the same method of class Device", true)]
        public void loadSettingFromDefault()
        {
            device.loadSettingFromDefault();
        }

        [Obsolete("Better use the same method of class Device", true)]
        public void loadSettingFromDefault(Scope scope)
        {
            device.loadSettingFromDefault(scope);
        }

        [Obsolete("Better use the same method of class Device", true)]
        public void saveSetting(string name)
        {
            device.saveSetting(name);
        }

        [Obsolete("Better use the same method of class Device", true)]
        public void saveSetting(string name, StorageFlag storageflags)
        {
            device.saveSetting(name, storageflags);
        }

        [Obsolete("Better use the same method of class Device", true)]
        public void saveSetting(string name, StorageFlag storageflags, Scope scope)
        {
            device.saveSetting(name, storageflags, scope);
        }

        [Obsolete("Better use the same method of class Device", true)]
        public void saveSettingToDefault()
        {
            device.saveSettingToDefault();
        }

        [Obsolete("Better use the same method of class Device", true)]
        public void saveSettingToDefault(Scope scope)
        {
            device.saveSettingToDefault(scope);
        }

        [Obsolete("Better use the same method of class Device", true)]
        public void saveSystemToDefault()
        {
            device.saveSystemToDefault();
        }

        [Obsolete("Better use the same method of class Device", true)]
        public void saveSystemToDefault(Scope scope)
        {
            device.saveSystemToDefault(scope);
        }

        public void createSetting(string name)
        {
            // The new setting inherits from the settings list named "Base".
            createSetting(name, "Base");
        }

        public void createSetting(string name, out ComponentList newSetting)
        {
            // This works like the overload above, but also returns the new list.
            createSetting(name, "Base", out newSetting);
        }

        /// <summary>
        /// Creates a new <see cref="Component"/> <see cref="DeviceListType.setting"/>.
        /// </summary>
        /// <remarks>
        /// Use this method to create a new <see cref="Component"/> <see cref="DeviceListType.setting"/> object and
        /// save the current settings as a settings list <paramref name="parent"/> inheritance for the new setting <paramref name="name"/>.
        /// Note that all settings objects in this settings list will inherit their values from the settings object
        /// specified by <paramref name="parent"/>.
        /// </remarks>
        /// <param name="name">Name of new <see cref="Component"/> <see cref="DeviceListType.setting"/>.</param>
        /// <param name="parent">Specify the owner of the settings list.</param>
        public void createSetting(string name, string parent)
        {
            device.createSetting(name, parent);
            // The cached name list is refreshed here, so availableSettings includes the new
            // setting. The refresh happens through the change counter.
            updateSettings();
        }

        /// <summary>
        /// Creates a new <see cref="Component"/> <see cref="DeviceListType.setting"/>.
        /// </summary>
        /// <remarks>
        /// Use this method to create a new <see cref="Component"/> <see cref="DeviceListType.setting"/> object and
        /// save the current settings as a settings list <paramref name="parent"/> inheritance for the new setting <paramref name="name"/>.
        /// Note that all settings objects in this settings list will inherit their values from the settings object
        /// specified by <paramref name="parent"/>.
        /// The newly created <see cref="Component"/> <see cref="DeviceListType.setting"/> will be returned by
        /// this method in the referenced <paramref name="newSetting"/> object.
        /// </remarks>
        /// <param name="name">Name of new <see cref="Component"/> <see cref="DeviceListType.setting"/>.</param>
        /// <param name="parent">Specify the owner of the settings list.</param>
        /// <param name="newSetting">The newly created list will be returned by referenced object.</param>
        public void createSetting(string name, string parent, out ComponentList newSetting)
        {
            // The handle returned by the device is wrapped before the name list is refreshed.
            newSetting = new ComponentList(device.createSetting(name, parent));
            updateSettings();
        }

        /// <summary>
        /// Access the <see cref="Request"/> by request number <paramref name="requestNr"/>.
        /// </summary>
        /// <param name="requestNr">Request number for aimed request.</param>
        /// <returns>The request with aimed number.</returns>
        public Request getRequest(int requestNr)
        {
            // The refresh runs before indexing, so request numbers added since the last call are
            // valid.
            updateRequests();
            return requests[requestNr];
        }

        /// <summary>
        /// Access the <see cref="Request"/> by request number <paramref name="requestNr"/>.
        /// </summary>
        /// <param name="requestNr">Request number for aimed request.</param>
        /// <param name="req">Request with aimed number.</param>
        /// <returns><c>true</c> if the request is OK, <c>false</c> otherwise.</returns>
        public bool getRequest(int requestNr, out Request req)
        {
            req = getRequest(requestNr);
            // The request is returned even when it is not OK. The bool is the only signal of
            // failure.
            return req.isOK;
        }

        /// <summary>
        /// Returns the size of the image footer in bytes.
        /// </summary>
        public int imageFooterSize
        {
            get
            {
                // Reading this property captures a whole trial image just to learn the footer
                // size.
                Request request = dummyRequest;
                int result = request.imageFooterSize;
                // The request is unlocked as soon as the size is read, so the trial capture does
                // not hold a request.
                request.imageRequestUnlock();
                return result;
            }
        }

        /// <summary>
        /// Creates a new <see cref="ImageRequestControl"/>.
        /// </summary>
        /// <remarks>
        /// Use this method to create a new <see cref="ImageRequestControl"/> object that inherits its values
        /// from the settings list "Base".
        /// </remarks>
        /// <param name="name">Name of new <see cref="ImageRequestControl"/>.</param>
        /// <returns>The created <see cref="ImageRequestControl"/> object.</returns>
        [Obsolete("Better use the same method of class Device", true)]
        public ImageRequestControl createImageRequestControl(string name)
        {
            return device.createImageRequestControl(name, "Base");
        }

        /// <summary>
        /// Creates a new <see cref="ImageRequestControl"/>.
        /// </summary>
        /// <remarks>
        /// Use this method to create a new <see cref="ImageRequestControl"/> object and
        /// save the current settings as a settings list <paramref name="parent"/> inheritance for the new image
        /// request control <paramref name="name"/>.
        /// Note that all request control objects in this list will inherit their values from the settings list
        /// specified by <paramref name="parent"/>.
        /// </remarks>
        /// <param name="name">Name of new <see cref="ImageRequestControl"/>.</param>
        /// <param name="parent">Specify the owner of the settings list.</param>
        /// <returns>The created <see cref="ImageRequestControl"/> object.</returns>
        [Obsolete("Better use the same method of class Device", true)]
        public ImageRequestControl createImageRequestControl(string name, string parent)
        {
            return device.createImageRequestControl(name, parent);
        }

        /// <summary>
        /// Request i in this list is always constructed with number i, so an index and a request
        /// number coincide.
        /// </summary>
        readonly List<Request> requests = new List<Request>();
        readonly List<string> settings = new List<string>();
        readonly List<string> imageRequestControls = new List<string>();

        internal FunctionInterface(Device device)
        {
            this.device = device;
            // The component lists must exist before updateRequests runs, because it reads
            // requestList.size.
            settingList = new ComponentList(device, DeviceListType.setting);
            requestList = new ComponentList(device, DeviceListType.request);
            imageRequestControlList = new ComponentList(device, DeviceListType.requestCtrl);
            requestCount = new PropertyI(device, DeviceListType.systemSettings, "RequestCount");
            // The request cache is filled once here. Later growth is picked up lazily by
            // getRequest.
            updateRequests();
        }

        /// <summary>
        /// This keeps the Request cache the same length as the driver's request list. For example,
        /// with 4 cached and 6 in the driver, the first 4 entries are skipped and Request 4 and
        /// Request 5 are appended.
        /// </summary>
        void updateRequests()
        {
            int requestCount = requestList.size;
            int oldRequestCount = requests.Count;

            if (requestCount == oldRequestCount)
            {
                return;
            }

            if (requestCount < oldRequestCount)
            {
                // Shrinking drops the highest numbers from the tail, so the surviving entries keep
                // their numbers.
                requests.RemoveRange(requestCount, oldRequestCount - requestCount);
                requests.TrimExcess();
                return;
            }

            IEnumerator<int> e = requestList.GetEnumerator();
            // This skips the members that already have Request objects, so only the new tail is
            // enumerated into the cache.
            while (oldRequestCount > 0 && e.MoveNext())
            {
                --oldRequestCount;
            }

            while (e.MoveNext())
            {
                // The new request's number is the current cache length, which keeps index and
                // number equal.
                requests.Add(new Request(device, requests.Count));
            }
        }

        /// <summary>
        /// countMember is a caller-owned field passed by ref, so each list keeps its own last-seen
        /// counter.
        /// </summary>
        static void updateStringList(ComponentList compList, List<string> strList, ref int countMember)
        {
            int currentCounter = compList.changedCounter;
            if (countMember != currentCounter)
            {
                // The list is rebuilt in full rather than patched, so renames and removals are
                // picked up too.
                strList.Clear();
                foreach (int hEntry in compList)
                {
                    strList.Add(StringQueryExtension.getStr(StringQuery.objName, hEntry));
                }
                // The counter is stored only after a complete rebuild. If the rebuild throws, the
                // next call tries again.
                countMember = currentCounter;
            }
        }

        void updateSettings()
        {
            updateStringList(settingList, settings, ref lastSettingsChangedCounter);
        }

        void updateImageRequestControls()
        {
            updateStringList(imageRequestControlList, imageRequestControls, ref lastImageRequestControlsChangedCounter);
        }

        readonly Device device;
        readonly ComponentList requestList;
        readonly ComponentList settingList;
        readonly ComponentList imageRequestControlList;
        int lastSettingsChangedCounter;
        int lastImageRequestControlsChangedCounter;

        /// <summary>
        /// A property holding the maximum number of request objects that can be executed in parallel at one time.
        /// </summary>
        public readonly PropertyI requestCount;
    }
}
