/*
 * Drives one USB intra-oral X-ray sensor from a Windows Forms window through the IO_XRayUSB driver
 * calls. The thread-number constructor reads saved settings from the Parameters registry key, then
 * searches the attached sensors and opens the one whose list position matches its thread number.
 * Arming starts a background thread that waits for an image, copies it into the shared native
 * buffer NativeGlobals.g_pusPixelsForUsb and posts mAquiringDone back to the UI thread. TreatImage
 * turns that buffer into the displayed picture, first passing it through the optional processing
 * plug-in, and the same buffer feeds the raw save, the external viewer and the images acquisition
 * series. Menu items are enabled from the aDeviceSelected, aDeviceOpened and aDeviceArmed flags,
 * and the driver callbacks reach the window through the static aInstance.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using IO_XRayUSB_CSharp;
using tSensorType = IO_XRayUSB_CSharp.IO_XRayUSB.tSensorType;

namespace IntraOralUsbDemo
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Sets the fields to their idle values before the designer code builds the controls; the
		/// thread-number constructor chains to this one and then finishes the set-up.
		/// </summary>
		public unsafe Form1()
		{
			m_pDlgProcessing = null;
			m_bImagesAcquisition = false;
			m_nNbImagesToAquire = 1;
			aAppDir = Application.StartupPath;
			aDeviceListCount = 0;
			aDeviceSelected = false;
			aDeviceOpened = false;
			aSensorType = 0;
			aDeviceArmed = false;
			aAutoRearm = false;
			aAquiringCancelled = false;
			aAquiringError = false;
			aAquiringThread = null;
			aAquiringStatusWindow = null;
			InitializeComponent();
			// Both name pointers start as empty ANSI strings in unmanaged memory, so the first
			// FreeHGlobal in tsmiReselect_Click and any mDeviceName call before a device is chosen
			// work on a valid allocation.
			aDeviceNameList = (sbyte*)Marshal.StringToHGlobalAnsi(string.Empty);
			aDeviceNameSelected = (sbyte*)Marshal.StringToHGlobalAnsi(string.Empty);
		}

		/// <summary>
		/// Designer component container; DisposeComponents disposes it when it is not null.
		/// </summary>
		private Container components;

		private ToolStripMenuItem tsmiFile;

		private OpenFileDialog ofdOpenDialog;

		private ToolStripMenuItem tsmiOpenImage;

		private ToolStripMenuItem tsmiSaveImage;

		private ToolStripMenuItem tsmiPrint;

		private ToolStripMenuItem tsmiPrintPreview;

		private ToolStripMenuItem tsmiPrintSetup;

		private ToolStripMenuItem tsmiProperties;

		private ToolStripMenuItem tsmiExit;

		private ToolStripMenuItem tsmiXRayDevice;

		private ToolStripMenuItem tsmiConfigure;

		private ToolStripMenuItem tsmiArm;

		private ToolStripMenuItem tsmiEepromWrite;

		private ToolStripMenuItem tsmiGetIdentification;

		private ToolStripMenuItem tsmiReselect;

		private ToolStripMenuItem tsmiDisconnect;

		private ToolStripMenuItem tsmiImageCorrection;

		private ToolStripMenuItem tsmiImageContextualDatas;

		private ToolStripMenuItem tsmiAutoTest;

		private ToolStripMenuItem toolsToolStripMenuItem;

		private ToolStripMenuItem tsmiFitInWindow;

		private ToolStripMenuItem tsmiShowUSBPluggedDevices;

		private ToolStripMenuItem tsmiHelp;

		private StatusStrip statusStrip1;

		private SaveFileDialog sfdSaveDialog;

		private ToolStripMenuItem tsmiArmNormal;

		private ToolStripMenuItem tsmiArmLightImageOnly;

		private ToolStripMenuItem tsmiArmDarkImageOnly;

		private ToolStripMenuItem tsmiArmTestImage;

		private PrintDialog prntdlgPrintDialog;

		private MenuStrip MenuStrip1;

		private PrintPreviewDialog prntprvwdlgPrintPreviewDialog;

		private PageSetupDialog pgstpdlgPageSetupDialog;

		private ToolStripStatusLabel tsslDeviceStatus;

		private ScrollableControl scrllbxPictureArea;

		private PictureBox pctbxPicture;

		/// <summary>
		/// Background thread created by mArmDevice for each arm; it runs mAquiringProcess once and
		/// ends.
		/// </summary>
		private Thread aAquiringThread;

		/// <summary>
		/// Set by the Cancel button of the status window; mAquiringDone checks it before the error
		/// flag, so a cancelled wait is reported as cancelled even though the disarmed driver wait
		/// then fails.
		/// </summary>
		private bool aAquiringCancelled;

		private int aDeviceListCount;

		/// <summary>
		/// Unmanaged buffer of gMaxDevices slots of gDeviceNameLength bytes each, filled by
		/// XRay_SearchDevicesApi; each slot holds one NUL-terminated device name.
		/// </summary>
		private unsafe sbyte* aDeviceNameList;

		/// <summary>
		/// Unmanaged ANSI copy of the chosen device name, read back by mDeviceName for status texts
		/// and driver calls.
		/// </summary>
		private unsafe sbyte* aDeviceNameSelected;

		private bool aDeviceSelected;

		/// <summary>
		/// Driver handle of the open device, null before opening and after disconnect;
		/// mDeviceHandle wraps it as an IntPtr for the API calls.
		/// </summary>
		private unsafe void* aDeviceHandle;

		private bool aDeviceOpened;

		/// <summary>
		/// Sensor type from the device info, passed to every XRay_GetParametersApi and
		/// XRay_SetParametersApi call.
		/// </summary>
		private tSensorType aSensorType;

		private bool aDeviceArmed;

		private bool aAutoRearm;

		private bool aAquiringError;

		private PrintDocument aPrintDocument;

		private PrintPreviewControl aPrintPreviewControl;

		private string aContextualData;

		private bool aContextualDataEnabled;

		private bool aImageCorrectionEnabled;

		private string aImageCorrectionFile;

		/// <summary>
		/// Byte count of the image in NativeGlobals.g_pusPixelsForUsb; the pixel count is half of
		/// it since each pixel is a ushort. Zero means no image yet, which TreatImage and the raw
		/// save test.
		/// </summary>
		private int vImageFileSize;

		private string aAppDir;

		private ToolStripMenuItem tsmiSaveRawFile;

		private ToolStripMenuItem tsmiImageProcessingToolStripMenuItem;

		private ToolStripMenuItem tsmiActivateProcessingToolStripMenuItem;

		private ToolStripMenuItem tsmiParametersToolStripMenuItem;

		private ToolStripMenuItem tsmiExternalViewer;

		private bool m_bRedPandaModelName;

		private bool m_bFfc;

		private bool m_bDirectXremoval;

		private bool m_bHistogram;

		private bool m_bSharpness;

		private bool m_bContrast;

		private bool m_bDisplayEnhancement;

		private bool m_bInversion;

		private bool m_bPreview;

		private double m_dNoiseThresholdCorrection;

		private double m_dHistoStretchLowerTreshold;

		private double m_dHistoStretchUpperTreshold;

		private double m_dSharpnessStrength;

		private double m_dSharpnessLowPassFilterStrength;

		private double m_dContrastEqualizationStrength;

		private double m_dContrastWindowsSize;

		private double m_dContrastSaturation;

		private double m_dDisplayEnhancementCurve;

		private double m_dDisplayEnhancementTranslation;

		private double m_dDisplayEnhancementSaturation;

		/// <summary>
		/// Output buffer of the processing plug-in; TreatImage frees and reallocates it on each
		/// processed run, so it holds the last processed image.
		/// </summary>
		private unsafe ushort* m_pusProcessingImage;

		private string m_strExternalViewerPath;

		private bool m_bAutoSendToExternalViewer;

		private bool m_bEnableSensorConfig;

		private string m_strSensorConfigFilePath;

		/// <summary>
		/// Lines of the sensor configuration file, read when its dialog is confirmed and sent to
		/// the device by mSendSensorConfig on each open.
		/// </summary>
		private string[] m_ArrayStrSensorConfig;

		private ToolStripMenuItem openRawFileToolStripMenuItem;

		private ToolStripMenuItem sensorConfigurationToolStripMenuItem;

		private ToolStripMenuItem readWriteRegistersToolStripMenuItem;

		private ToolStripMenuItem imagesAcquisitionToolStripMenuItem;

		private AquiringStatus aAquiringStatusWindow;

		private Image aImage;

		/// <summary>
		/// Window reached by the static driver callbacks; each thread-number constructor overwrites
		/// it, so it holds the most recently built window.
		/// </summary>
		private static Form1 aInstance;

		private ProcessingDlg m_pDlgProcessing;

		private bool m_bImagesAcquisition;

		private int m_nNbImagesToAquire;

		private string m_strImagesOutputFolder;

		private bool m_bGenerateFfc;

		private string m_strFfcCalulatorPath;

		private string m_strFfcFileName;

		private string m_strFfcOutputFolder;

		private bool m_bStripeHpFilter;

		/// <summary>
		/// Images saved in the current series; mSaveAcquiredImage counts it up and resets it to
		/// zero when the series is complete.
		/// </summary>
		private int m_nNbAcquiredImages;

		/// <summary>
		/// Set while a series is short of its count, so mAquiringDone re-arms even when the device
		/// auto re-arm is off.
		/// </summary>
		private bool m_bImageAcqForceRearm;

		private bool m_bBinning;

		private bool m_bEnableStatistics;

		private ToolStripStatusLabel toolStripStatusProcessing;

		private ToolStripStatusLabel toolStripStatusExpositionLevel;

		private bool m_bExcludeCutCorners;

		private int m_nRoiX;

		private int m_nRoiY;

		private int m_nRoiWidth;

		private int m_nRoiHeight;

		private int m_nMinExposureLsb;

		private int m_nMaxExposureLsb;

		private string m_strLogFolderName;

		private string m_strLogFileName;

		private bool m_bLogTrunc;

		private bool m_bLogLimitMaxFileSize;

		private int m_nLogMaxFileSize;

		private bool m_bLogEnable;

		private bool m_bLogCreated;

		private ToolStripMenuItem imageStatisticsToolStripMenuItem;

		private ToolStripMenuItem tsmiAdvancedParameters;

		private ToolStripMenuItem logToolStripMenuItem;

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
			MenuStrip1 = new MenuStrip();
			tsmiFile = new ToolStripMenuItem();
			tsmiOpenImage = new ToolStripMenuItem();
			openRawFileToolStripMenuItem = new ToolStripMenuItem();
			tsmiSaveImage = new ToolStripMenuItem();
			tsmiSaveRawFile = new ToolStripMenuItem();
			tsmiPrint = new ToolStripMenuItem();
			tsmiPrintPreview = new ToolStripMenuItem();
			tsmiPrintSetup = new ToolStripMenuItem();
			tsmiProperties = new ToolStripMenuItem();
			tsmiExit = new ToolStripMenuItem();
			tsmiXRayDevice = new ToolStripMenuItem();
			tsmiReselect = new ToolStripMenuItem();
			tsmiConfigure = new ToolStripMenuItem();
			tsmiArm = new ToolStripMenuItem();
			tsmiArmNormal = new ToolStripMenuItem();
			tsmiArmLightImageOnly = new ToolStripMenuItem();
			tsmiArmDarkImageOnly = new ToolStripMenuItem();
			tsmiArmTestImage = new ToolStripMenuItem();
			tsmiEepromWrite = new ToolStripMenuItem();
			tsmiGetIdentification = new ToolStripMenuItem();
			tsmiImageCorrection = new ToolStripMenuItem();
			tsmiImageContextualDatas = new ToolStripMenuItem();
			tsmiAutoTest = new ToolStripMenuItem();
			tsmiDisconnect = new ToolStripMenuItem();
			readWriteRegistersToolStripMenuItem = new ToolStripMenuItem();
			imageStatisticsToolStripMenuItem = new ToolStripMenuItem();
			tsmiAdvancedParameters = new ToolStripMenuItem();
			toolsToolStripMenuItem = new ToolStripMenuItem();
			tsmiFitInWindow = new ToolStripMenuItem();
			tsmiShowUSBPluggedDevices = new ToolStripMenuItem();
			tsmiImageProcessingToolStripMenuItem = new ToolStripMenuItem();
			tsmiActivateProcessingToolStripMenuItem = new ToolStripMenuItem();
			tsmiParametersToolStripMenuItem = new ToolStripMenuItem();
			tsmiExternalViewer = new ToolStripMenuItem();
			sensorConfigurationToolStripMenuItem = new ToolStripMenuItem();
			imagesAcquisitionToolStripMenuItem = new ToolStripMenuItem();
			logToolStripMenuItem = new ToolStripMenuItem();
			tsmiHelp = new ToolStripMenuItem();
			ofdOpenDialog = new OpenFileDialog();
			statusStrip1 = new StatusStrip();
			tsslDeviceStatus = new ToolStripStatusLabel();
			toolStripStatusExpositionLevel = new ToolStripStatusLabel();
			toolStripStatusProcessing = new ToolStripStatusLabel();
			sfdSaveDialog = new SaveFileDialog();
			prntdlgPrintDialog = new PrintDialog();
			prntprvwdlgPrintPreviewDialog = new PrintPreviewDialog();
			pgstpdlgPageSetupDialog = new PageSetupDialog();
			scrllbxPictureArea = new ScrollableControl();
			pctbxPicture = new PictureBox();
			MenuStrip1.SuspendLayout();
			statusStrip1.SuspendLayout();
			scrllbxPictureArea.SuspendLayout();
			((ISupportInitialize)(pctbxPicture)).BeginInit();
			SuspendLayout();
			MenuStrip1.Items.AddRange(new ToolStripItem[] { tsmiFile, tsmiXRayDevice, toolsToolStripMenuItem, tsmiHelp });
			MenuStrip1.Location = new Point(0, 0);
			MenuStrip1.Name = "MenuStrip1";
			MenuStrip1.Size = new Size(939, 24);
			MenuStrip1.TabIndex = 1;
			MenuStrip1.Text = "menuStrip1";
			tsmiFile.DropDownItems.AddRange(new ToolStripItem[] { tsmiOpenImage, openRawFileToolStripMenuItem, tsmiSaveImage, tsmiSaveRawFile, tsmiPrint, tsmiPrintPreview, tsmiPrintSetup, tsmiProperties, tsmiExit });
			tsmiFile.Name = "tsmiFile";
			tsmiFile.Size = new Size(37, 20);
			tsmiFile.Text = "File";
			tsmiOpenImage.Name = "tsmiOpenImage";
			tsmiOpenImage.Size = new Size(188, 22);
			tsmiOpenImage.Text = "Open Tiff Image";
			tsmiOpenImage.Click += new EventHandler(tsmiOpenImage_Click);
			openRawFileToolStripMenuItem.Name = "openRawFileToolStripMenuItem";
			openRawFileToolStripMenuItem.Size = new Size(188, 22);
			openRawFileToolStripMenuItem.Text = "Open Raw File";
			openRawFileToolStripMenuItem.Click += new EventHandler(openRawFileToolStripMenuItem_Click);
			tsmiSaveImage.Enabled = false;
			tsmiSaveImage.Name = "tsmiSaveImage";
			tsmiSaveImage.ShortcutKeys = Keys.F9;
			tsmiSaveImage.Size = new Size(188, 22);
			tsmiSaveImage.Text = "Save to Tiff Image";
			tsmiSaveImage.Click += new EventHandler(tsmiSaveImage_Click);
			tsmiSaveRawFile.Enabled = false;
			tsmiSaveRawFile.Name = "tsmiSaveRawFile";
			tsmiSaveRawFile.ShortcutKeys = Keys.F10;
			tsmiSaveRawFile.Size = new Size(188, 22);
			tsmiSaveRawFile.Text = "Save to Raw File";
			tsmiSaveRawFile.Click += new EventHandler(tsmiSaveRawFile_Click);
			tsmiPrint.Enabled = false;
			tsmiPrint.Name = "tsmiPrint";
			tsmiPrint.Size = new Size(188, 22);
			tsmiPrint.Text = "Print";
			tsmiPrint.Click += new EventHandler(tsmiPrint_Click);
			tsmiPrintPreview.Enabled = false;
			tsmiPrintPreview.Name = "tsmiPrintPreview";
			tsmiPrintPreview.Size = new Size(188, 22);
			tsmiPrintPreview.Text = "Print Preview";
			tsmiPrintPreview.Click += new EventHandler(tsmiPrintPreview_Click);
			tsmiPrintSetup.Enabled = false;
			tsmiPrintSetup.Name = "tsmiPrintSetup";
			tsmiPrintSetup.Size = new Size(188, 22);
			tsmiPrintSetup.Text = "Print Setup";
			tsmiPrintSetup.Click += new EventHandler(tsmiPrintSetup_Click);
			tsmiProperties.Enabled = false;
			tsmiProperties.Name = "tsmiProperties";
			tsmiProperties.Size = new Size(188, 22);
			tsmiProperties.Text = "Properties";
			tsmiProperties.Click += new EventHandler(tsmiProperties_Click);
			tsmiExit.Name = "tsmiExit";
			tsmiExit.Size = new Size(188, 22);
			tsmiExit.Text = "Exit";
			tsmiExit.Click += new EventHandler(tsmiExit_Click);
			tsmiXRayDevice.DropDownItems.AddRange(new ToolStripItem[] { tsmiReselect, tsmiConfigure, tsmiArm, tsmiEepromWrite, tsmiGetIdentification, tsmiImageCorrection, tsmiImageContextualDatas, tsmiAutoTest, tsmiDisconnect, readWriteRegistersToolStripMenuItem, imageStatisticsToolStripMenuItem, tsmiAdvancedParameters });
			tsmiXRayDevice.Name = "tsmiXRayDevice";
			tsmiXRayDevice.Size = new Size(77, 20);
			tsmiXRayDevice.Text = "XrayDevice";
			tsmiReselect.Name = "tsmiReselect";
			tsmiReselect.Size = new Size(196, 22);
			tsmiReselect.Text = "Re-select";
			tsmiReselect.Click += new EventHandler(tsmiReselect_Click);
			tsmiConfigure.Enabled = false;
			tsmiConfigure.Name = "tsmiConfigure";
			tsmiConfigure.Size = new Size(196, 22);
			tsmiConfigure.Text = "Configure";
			tsmiConfigure.Click += new EventHandler(tsmiConfigure_Click);
			tsmiArm.DropDownItems.AddRange(new ToolStripItem[] { tsmiArmNormal, tsmiArmLightImageOnly, tsmiArmDarkImageOnly, tsmiArmTestImage });
			tsmiArm.Enabled = false;
			tsmiArm.Name = "tsmiArm";
			tsmiArm.Size = new Size(196, 22);
			tsmiArm.Text = "Arm";
			tsmiArmNormal.Name = "tsmiArmNormal";
			tsmiArmNormal.ShortcutKeys = Keys.F2;
			tsmiArmNormal.Size = new Size(182, 22);
			tsmiArmNormal.Text = "Normal";
			tsmiArmNormal.Click += new EventHandler(tsmiArmNormal_Click);
			tsmiArmLightImageOnly.Name = "tsmiArmLightImageOnly";
			tsmiArmLightImageOnly.ShortcutKeys = Keys.F3;
			tsmiArmLightImageOnly.Size = new Size(182, 22);
			tsmiArmLightImageOnly.Text = "Light image only";
			tsmiArmLightImageOnly.Click += new EventHandler(tsmiArmLightImageOnly_Click);
			tsmiArmDarkImageOnly.Name = "tsmiArmDarkImageOnly";
			tsmiArmDarkImageOnly.ShortcutKeys = Keys.F4;
			tsmiArmDarkImageOnly.Size = new Size(182, 22);
			tsmiArmDarkImageOnly.Text = "Dark image only";
			tsmiArmDarkImageOnly.Click += new EventHandler(tsmiArmDarkImageOnly_Click);
			tsmiArmTestImage.Name = "tsmiArmTestImage";
			tsmiArmTestImage.ShortcutKeys = Keys.F5;
			tsmiArmTestImage.Size = new Size(182, 22);
			tsmiArmTestImage.Text = "Test image";
			tsmiArmTestImage.Click += new EventHandler(tsmiArmTestImage_Click);
			tsmiEepromWrite.Enabled = false;
			tsmiEepromWrite.Name = "tsmiEepromWrite";
			tsmiEepromWrite.Size = new Size(196, 22);
			tsmiEepromWrite.Text = "Eeprom write";
			tsmiEepromWrite.Click += new EventHandler(tsmiEepromWrite_Click);
			tsmiGetIdentification.Enabled = false;
			tsmiGetIdentification.Name = "tsmiGetIdentification";
			tsmiGetIdentification.Size = new Size(196, 22);
			tsmiGetIdentification.Text = "Get identification";
			tsmiGetIdentification.Click += new EventHandler(tsmiGetIdentification_Click);
			tsmiImageCorrection.Enabled = false;
			tsmiImageCorrection.Name = "tsmiImageCorrection";
			tsmiImageCorrection.Size = new Size(196, 22);
			tsmiImageCorrection.Text = "Image correction";
			tsmiImageCorrection.Click += new EventHandler(tsmiImageCorrection_Click);
			tsmiImageContextualDatas.Enabled = false;
			tsmiImageContextualDatas.Name = "tsmiImageContextualDatas";
			tsmiImageContextualDatas.Size = new Size(196, 22);
			tsmiImageContextualDatas.Text = "Image contextual datas";
			tsmiImageContextualDatas.Click += new EventHandler(tsmiImageContextualDatas_Click);
			tsmiAutoTest.Enabled = false;
			tsmiAutoTest.Name = "tsmiAutoTest";
			tsmiAutoTest.Size = new Size(196, 22);
			tsmiAutoTest.Text = "Auto test";
			tsmiAutoTest.Click += new EventHandler(tsmiAutoTest_Click);
			tsmiDisconnect.Enabled = false;
			tsmiDisconnect.Name = "tsmiDisconnect";
			tsmiDisconnect.Size = new Size(196, 22);
			tsmiDisconnect.Text = "Disconnect";
			tsmiDisconnect.Click += new EventHandler(tsmiDisconnect_Click);
			readWriteRegistersToolStripMenuItem.Enabled = false;
			readWriteRegistersToolStripMenuItem.Name = "readWriteRegistersToolStripMenuItem";
			readWriteRegistersToolStripMenuItem.Size = new Size(196, 22);
			readWriteRegistersToolStripMenuItem.Text = "Read / Write registers";
			readWriteRegistersToolStripMenuItem.Click += new EventHandler(readWriteRegistersToolStripMenuItem_Click);
			imageStatisticsToolStripMenuItem.Enabled = false;
			imageStatisticsToolStripMenuItem.Name = "imageStatisticsToolStripMenuItem";
			imageStatisticsToolStripMenuItem.Size = new Size(196, 22);
			imageStatisticsToolStripMenuItem.Text = "Image Statistics";
			imageStatisticsToolStripMenuItem.Click += new EventHandler(imageStatisticsToolStripMenuItem_Click);
			tsmiAdvancedParameters.Enabled = false;
			tsmiAdvancedParameters.Name = "tsmiAdvancedParameters";
			tsmiAdvancedParameters.Size = new Size(196, 22);
			tsmiAdvancedParameters.Text = "Advanced parameters";
			tsmiAdvancedParameters.Click += new EventHandler(tsmiAdvancedParameters_Click);
			toolsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { tsmiFitInWindow, tsmiShowUSBPluggedDevices, tsmiImageProcessingToolStripMenuItem, tsmiExternalViewer, sensorConfigurationToolStripMenuItem, imagesAcquisitionToolStripMenuItem, logToolStripMenuItem });
			toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
			toolsToolStripMenuItem.Size = new Size(48, 20);
			toolsToolStripMenuItem.Text = "Tools";
			tsmiFitInWindow.CheckOnClick = true;
			tsmiFitInWindow.Name = "tsmiFitInWindow";
			tsmiFitInWindow.Size = new Size(216, 22);
			tsmiFitInWindow.Text = "Fit inWindow";
			tsmiFitInWindow.Click += new EventHandler(tsmiFitInWindow_Click);
			tsmiShowUSBPluggedDevices.CheckOnClick = true;
			tsmiShowUSBPluggedDevices.Name = "tsmiShowUSBPluggedDevices";
			tsmiShowUSBPluggedDevices.Size = new Size(216, 22);
			tsmiShowUSBPluggedDevices.Text = "Show USB plugged devices";
			tsmiShowUSBPluggedDevices.Click += new EventHandler(tsmiShowUSBPluggedDevices_Click);
			tsmiImageProcessingToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { tsmiActivateProcessingToolStripMenuItem, tsmiParametersToolStripMenuItem });
			tsmiImageProcessingToolStripMenuItem.Name = "tsmiImageProcessingToolStripMenuItem";
			tsmiImageProcessingToolStripMenuItem.Size = new Size(216, 22);
			tsmiImageProcessingToolStripMenuItem.Text = "Image Processing";
			tsmiActivateProcessingToolStripMenuItem.CheckOnClick = true;
			tsmiActivateProcessingToolStripMenuItem.Name = "tsmiActivateProcessingToolStripMenuItem";
			tsmiActivateProcessingToolStripMenuItem.Size = new Size(177, 22);
			tsmiActivateProcessingToolStripMenuItem.Text = "Activate Processing";
			tsmiActivateProcessingToolStripMenuItem.Click += new EventHandler(tsmiActivateProcessingToolStripMenuItem_Click);
			tsmiParametersToolStripMenuItem.Name = "tsmiParametersToolStripMenuItem";
			tsmiParametersToolStripMenuItem.Size = new Size(177, 22);
			tsmiParametersToolStripMenuItem.Text = "Parameters";
			tsmiParametersToolStripMenuItem.Click += new EventHandler(tsmiParametersToolStripMenuItem_Click);
			tsmiExternalViewer.Name = "tsmiExternalViewer";
			tsmiExternalViewer.Size = new Size(216, 22);
			tsmiExternalViewer.Text = "External Viewer";
			tsmiExternalViewer.Click += new EventHandler(tsmiExternalViewer_Click);
			sensorConfigurationToolStripMenuItem.Name = "sensorConfigurationToolStripMenuItem";
			sensorConfigurationToolStripMenuItem.Size = new Size(216, 22);
			sensorConfigurationToolStripMenuItem.Text = "Sensor Configuration";
			sensorConfigurationToolStripMenuItem.Click += new EventHandler(sensorConfigurationToolStripMenuItem_Click);
			imagesAcquisitionToolStripMenuItem.Name = "imagesAcquisitionToolStripMenuItem";
			imagesAcquisitionToolStripMenuItem.Size = new Size(216, 22);
			imagesAcquisitionToolStripMenuItem.Text = "FFC && Images acquisition";
			imagesAcquisitionToolStripMenuItem.Click += new EventHandler(imagesAcquisitionToolStripMenuItem_Click);
			logToolStripMenuItem.Name = "logToolStripMenuItem";
			logToolStripMenuItem.Size = new Size(216, 22);
			logToolStripMenuItem.Text = "Log";
			logToolStripMenuItem.Click += new EventHandler(logToolStripMenuItem_Click);
			tsmiHelp.Name = "tsmiHelp";
			tsmiHelp.ShortcutKeyDisplayString = "";
			tsmiHelp.ShortcutKeys = Keys.F1;
			tsmiHelp.Size = new Size(44, 20);
			tsmiHelp.Text = "Help";
			tsmiHelp.Click += new EventHandler(tsmiHelp_Click);
			ofdOpenDialog.Filter = "BitmapFiles|*.bmp|TIFF Files|*.tif;*.tiff";
			statusStrip1.Items.AddRange(new ToolStripItem[] { tsslDeviceStatus, toolStripStatusExpositionLevel, toolStripStatusProcessing });
			statusStrip1.Location = new Point(0, 551);
			statusStrip1.Name = "statusStrip1";
			statusStrip1.RenderMode = ToolStripRenderMode.ManagerRenderMode;
			statusStrip1.Size = new Size(939, 22);
			statusStrip1.TabIndex = 0;
			statusStrip1.Text = "statusStrip1";
			tsslDeviceStatus.Name = "tsslDeviceStatus";
			tsslDeviceStatus.Size = new Size(39, 17);
			tsslDeviceStatus.Text = "Ready";
			toolStripStatusExpositionLevel.Font = new Font("Segoe UI", 9f, FontStyle.Bold);
			toolStripStatusExpositionLevel.Name = "toolStripStatusExpositionLevel";
			toolStripStatusExpositionLevel.Size = new Size(97, 17);
			toolStripStatusExpositionLevel.Text = "Exposition Level";
			toolStripStatusProcessing.Name = "toolStripStatusProcessing";
			toolStripStatusProcessing.Size = new Size(64, 17);
			toolStripStatusProcessing.Text = "Processing";
			sfdSaveDialog.Filter = "BitmapFiles|*.bmp|TIFF Files|*.tif;*.tiff";
			prntprvwdlgPrintPreviewDialog.AutoScrollMargin = new Size(0, 0);
			prntprvwdlgPrintPreviewDialog.AutoScrollMinSize = new Size(0, 0);
			prntprvwdlgPrintPreviewDialog.ClientSize = new Size(400, 300);
			prntprvwdlgPrintPreviewDialog.Enabled = true;
			prntprvwdlgPrintPreviewDialog.Icon = (Icon)(resources.GetObject("prntprvwdlgPrintPreviewDialog.Icon"));
			prntprvwdlgPrintPreviewDialog.Name = "prntprvwdlgPrintPreviewDialog";
			prntprvwdlgPrintPreviewDialog.Visible = false;
			scrllbxPictureArea.AutoScroll = true;
			scrllbxPictureArea.Controls.Add(pctbxPicture);
			scrllbxPictureArea.Dock = DockStyle.Fill;
			scrllbxPictureArea.Location = new Point(0, 24);
			scrllbxPictureArea.Name = "scrllbxPictureArea";
			scrllbxPictureArea.Size = new Size(939, 527);
			scrllbxPictureArea.TabIndex = 7;
			pctbxPicture.Location = new Point(0, 0);
			pctbxPicture.Name = "pctbxPicture";
			pctbxPicture.Size = new Size(100, 100);
			pctbxPicture.SizeMode = PictureBoxSizeMode.AutoSize;
			pctbxPicture.TabIndex = 3;
			pctbxPicture.TabStop = false;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			AutoScroll = true;
			ClientSize = new Size(939, 573);
			Controls.Add(scrllbxPictureArea);
			Controls.Add(statusStrip1);
			Controls.Add(MenuStrip1);
			Icon = (Icon)(resources.GetObject("$this.Icon"));
			MainMenuStrip = MenuStrip1;
			MinimumSize = new Size(266, 140);
			Name = "Form1";
			Text = "vellatix IntraOral USB Red Panda demo";
			FormClosed += new FormClosedEventHandler(Form1_FormClosed);
			MenuStrip1.ResumeLayout(false);
			MenuStrip1.PerformLayout();
			statusStrip1.ResumeLayout(false);
			statusStrip1.PerformLayout();
			scrllbxPictureArea.ResumeLayout(false);
			scrllbxPictureArea.PerformLayout();
			((ISupportInitialize)(pctbxPicture)).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Disposes the designer container; called from Dispose when disposing.
		/// </summary>
		private void DisposeComponents()
		{
			if (this.components != null)
			{
				this.components.Dispose();
			}
		}

		/// <summary>
		/// PrintPage handler of the shared print document: draws the displayed picture scaled into
		/// the page margins, one page per print.
		/// </summary>
		public void mPrintWork(object sender, PrintPageEventArgs e)
		{
			e.Graphics.DrawImage(this.pctbxPicture.Image, e.MarginBounds);
		}

		/// <summary>
		/// Maps a 16-bit gray level to 8 bits by dividing by 257, since 65535 / 257 = 255; for
		/// example 32896 gives 128 and 256 gives 0.
		/// </summary>
		private ushort mGrayScaleToGrayColor(ushort p16BitGrayScale)
		{
			return (ushort)(p16BitGrayScale / 257);
		}

		/// <summary>
		/// Inverse of the mapping above: 255 becomes 65535 and 128 becomes 32896, so the 8-bit
		/// range fills the 16-bit range.
		/// </summary>
		private ushort mGrayColorToGrayScale(ushort p8BitGrayColor)
		{
			return (ushort)(p8BitGrayColor * 257);
		}

		/// <summary>
		/// Turns a driver result code into a quoted message for status texts and error boxes; for
		/// example -13 gives Acquisition Timed Out between double quotes, and an unknown code such
		/// as 5 gives 5 between double quotes.
		/// </summary>
		internal static string mResultToString(int pFunctionResult)
		{
			string strError = string.Empty;
			strError = strError + "\"";
			switch (pFunctionResult)
			{
			case -14:
				strError += "Invalid Mode";
				break;
			case -13:
				strError += "Acquisition Timed Out";
				break;
			case -12:
				strError += "Invalid Firmware File";
				break;
			case -11:
				strError += "USB Device Not Connected";
				break;
			case -10:
				strError += "USB Eeprom Not Enabled";
				break;
			case -9:
				strError += "USB Transfer Failed";
				break;
			case -8:
				strError += "File Access";
				break;
			case -7:
				strError += "Access Denied";
				break;
			case -6:
				strError += "Device Used By Same Process";
				break;
			case -5:
				strError += "Device Used By Another Process";
				break;
			case -4:
				strError += "Device Removed";
				break;
			case -3:
				strError += "Warning More Device Found";
				break;
			case -2:
				strError += "Invalid Param";
				break;
			case -1:
				strError += "Failure";
				break;
			case 0:
				strError += "Success";
				break;
			default:
				strError += Convert.ToString(pFunctionResult);
				break;
			}
			return strError + "\"";
		}

		/// <summary>
		/// Enables or disables the items that need a displayed image: save, raw save, print,
		/// preview, page setup and properties.
		/// </summary>
		private void mEnablePictureRelatedMenuItem(bool pEnable)
		{
			this.tsmiSaveImage.Enabled = pEnable;
			this.tsmiPrint.Enabled = pEnable;
			this.tsmiPrintPreview.Enabled = pEnable;
			this.tsmiPrintSetup.Enabled = pEnable;
			this.tsmiProperties.Enabled = pEnable;
			this.tsmiSaveRawFile.Enabled = pEnable;
		}

		/// <summary>
		/// Sets the device menu from the state flags: with a selected and open device every device
		/// item is enabled except Re-select, and Arm only while not armed; otherwise Re-select is
		/// the only one of these left enabled.
		/// </summary>
		private void mEnableDeviceRelatedMenuItem()
		{
			if (this.aDeviceSelected && this.aDeviceOpened)
			{
				if (this.aDeviceArmed)
				{
					this.tsmiArm.Enabled = false;
				}
				else
				{
					this.tsmiArm.Enabled = true;
				}
				this.tsmiAutoTest.Enabled = true;
				this.tsmiConfigure.Enabled = true;
				this.tsmiDisconnect.Enabled = true;
				this.tsmiEepromWrite.Enabled = true;
				this.tsmiGetIdentification.Enabled = true;
				this.tsmiImageContextualDatas.Enabled = true;
				this.tsmiImageCorrection.Enabled = true;
				this.readWriteRegistersToolStripMenuItem.Enabled = true;
				this.imageStatisticsToolStripMenuItem.Enabled = true;
				this.tsmiReselect.Enabled = false;
				this.tsmiAdvancedParameters.Enabled = true;
				return;
			}
			this.tsmiArm.Enabled = false;
			this.tsmiAutoTest.Enabled = false;
			this.tsmiConfigure.Enabled = false;
			this.tsmiDisconnect.Enabled = false;
			this.tsmiEepromWrite.Enabled = false;
			this.tsmiGetIdentification.Enabled = false;
			this.tsmiImageContextualDatas.Enabled = false;
			this.tsmiImageCorrection.Enabled = false;
			this.readWriteRegistersToolStripMenuItem.Enabled = false;
			this.imageStatisticsToolStripMenuItem.Enabled = false;
			this.tsmiReselect.Enabled = true;
			this.tsmiAdvancedParameters.Enabled = false;
		}

		/// <summary>
		/// Closing the window by any means passes the form as sender, so tsmiExit_Click skips its
		/// menu branch and runs the shutdown path.
		/// </summary>
		private void Form1_FormClosed(object sender, FormClosedEventArgs e)
		{
			this.tsmiExit_Click(sender, e);
		}

		private void tsmiExit_Click(object sender, EventArgs e)
		{
			// Under Mono, Application.Exit run straight from the menu of the modal window leaves
			// its quit to the window's own loop, and the launcher's loop runs on: the menu item
			// closes the window, as its close button does, and the closing exits the application.
			if (sender == this.tsmiExit)
			{
				this.Close();
				return;
			}
			// The processing dialog is modeless and separate from this window, so it is closed and
			// disposed here before the application exits.
			if (this.m_pDlgProcessing != null)
			{
				this.m_pDlgProcessing.Close();
				if (this.m_pDlgProcessing != null)
				{
					this.m_pDlgProcessing.Dispose();
				}
				this.m_pDlgProcessing = null;
			}
			Application.Exit();
		}

		/// <summary>
		/// CheckOnClick has already flipped Checked when this runs: checked docks the picture to
		/// fill the scroll area and stretches the image; unchecked returns to the natural image
		/// size with scroll bars.
		/// </summary>
		private void tsmiFitInWindow_Click(object sender, EventArgs e)
		{
			if (this.tsmiFitInWindow.Checked)
			{
				this.pctbxPicture.Dock = DockStyle.Fill;
				this.pctbxPicture.SizeMode = PictureBoxSizeMode.StretchImage;
				return;
			}
			this.pctbxPicture.Dock = DockStyle.None;
			this.pctbxPicture.SizeMode = PictureBoxSizeMode.AutoSize;
		}

		private void tsmiHelp_Click(object sender, EventArgs e)
		{
			About aboutDlg = new About();
			aboutDlg.ShowDialog();
			aboutDlg.Dispose();
		}

		/// <summary>
		/// The four Arm items differ only in the mode passed to mArmDevice, which the driver
		/// receives as its integer value.
		/// </summary>
		private void tsmiArmNormal_Click(object sender, EventArgs e)
		{
			this.mArmDevice(EXRayArmDeviceMode.Normal);
		}

		private void tsmiArmLightImageOnly_Click(object sender, EventArgs e)
		{
			this.mArmDevice(EXRayArmDeviceMode.LightImageOnly);
		}

		private void tsmiArmDarkImageOnly_Click(object sender, EventArgs e)
		{
			this.mArmDevice(EXRayArmDeviceMode.DarkImageOnly);
		}

		private void tsmiArmTestImage_Click(object sender, EventArgs e)
		{
			this.mArmDevice(EXRayArmDeviceMode.TestImage);
		}

		/// <summary>
		/// Needs a displayed image; the menu item is enabled only after one is loaded or acquired.
		/// </summary>
		private void tsmiProperties_Click(object sender, EventArgs e)
		{
			PictureProperties PropertiesDlg = new PictureProperties(this.pctbxPicture.Image.Width, this.pctbxPicture.Image.Height);
			PropertiesDlg.ShowDialog(this);
			PropertiesDlg.Dispose();
		}

		/// <summary>
		/// Prints the shared print document, whose PrintPage handler is mPrintWork.
		/// </summary>
		private void tsmiPrint_Click(object sender, EventArgs e)
		{
			if (DialogResult.OK == this.prntdlgPrintDialog.ShowDialog(this))
			{
				this.prntdlgPrintDialog.Document.Print();
			}
		}

		private void tsmiPrintPreview_Click(object sender, EventArgs e)
		{
			// Mono's preview sends its pages to the printer through the status-dialog controller that
			// Print leaves on the document, and leaves its own controller there after: the preview
			// starts from a plain controller, and the document's controller is put back.
			PrintController TPrintController = this.aPrintDocument.PrintController;
			this.aPrintDocument.PrintController = new StandardPrintController();
			this.prntprvwdlgPrintPreviewDialog.ShowDialog(this);
			this.aPrintDocument.PrintController = TPrintController;
		}

		private void tsmiPrintSetup_Click(object sender, EventArgs e)
		{
			this.pgstpdlgPageSetupDialog.ShowDialog(this);
		}

		/// <summary>
		/// The dialog gets the device handle and the shared offset, gain and defect tables, and the
		/// enabled flag and file it returns are kept for the next time it opens.
		/// </summary>
		private unsafe void tsmiImageCorrection_Click(object sender, EventArgs e)
		{
			ImageCorrection ImageCorrectionDlg = new ImageCorrection(this.aImageCorrectionEnabled, this.aImageCorrectionFile, this.aDeviceHandle, this.m_bRedPandaModelName, NativeGlobals.g_pusOffsetTable, NativeGlobals.g_pusGainTable, NativeGlobals.g_pusDefectTable);
			ImageCorrectionDlg.ShowDialog(this);
			this.aImageCorrectionEnabled = ImageCorrectionDlg.mGetEnabled();
			this.aImageCorrectionFile = ImageCorrectionDlg.mGetCorrectionFile();
			ImageCorrectionDlg.Dispose();
		}

		/// <summary>
		/// Only the enabled flag is read back; aContextualData itself is filled by each acquisition
		/// while the flag is set.
		/// </summary>
		private void tsmiImageContextualDatas_Click(object sender, EventArgs e)
		{
			ImageContextualDataSettings ImageContextualDlg = new ImageContextualDataSettings(this.aContextualData, this.aContextualDataEnabled);
			ImageContextualDlg.ShowDialog(this);
			this.aContextualDataEnabled = ImageContextualDlg.mGetContextualDataEnabled();
			ImageContextualDlg.Dispose();
		}

		/// <summary>
		/// Writes the pixel buffer as it is, vImageFileSize bytes in memory order with no header,
		/// so a file saved after an acquisition can be reopened by Open Raw File when its size
		/// matches the sensor.
		/// </summary>
		private unsafe void tsmiSaveRawFile_Click(object sender, EventArgs e)
		{
			if (this.vImageFileSize > 0 && NativeGlobals.g_pusPixelsForUsb != null)
			{
				SaveFileDialog TSaveDlg = new SaveFileDialog();
				TSaveDlg.DefaultExt = "raw";
				TSaveDlg.Filter = "XRay raw Files|*.raw|All Files|*.*";
				TSaveDlg.FilterIndex = 1;
				Stream TFileStream;
				
				if (DialogResult.OK == TSaveDlg.ShowDialog(this))
				{
					// The loop copies one byte at a time from the start of the ushort buffer; for
					// a 1000 x 800 image that is 1,600,000 bytes.
					BinaryWriter TBinaryWriter = new BinaryWriter(TFileStream = new FileStream(TSaveDlg.FileName, FileMode.Create));
					int TLocalCount = 0;
					if (0 < this.vImageFileSize)
					{
						do
						{
							TBinaryWriter.Write(*((byte*)NativeGlobals.g_pusPixelsForUsb + TLocalCount));
							TLocalCount++;
						}
						while (TLocalCount < this.vImageFileSize);
					}
					TBinaryWriter.Close();
					TBinaryWriter.Dispose();
					TFileStream.Close();
					TFileStream.Dispose();
				}
				TSaveDlg.Dispose();
				return;
			}
			MessageBox.Show("\tError :\tThere is no acquired image to save\n", "Error...", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		/// <summary>
		/// Plug-notification callback: the driver passes nCallBackCount records laid out back to
		/// back, each a NUL-terminated device name in a 260-byte field followed by a 4-byte event
		/// code, and one message box is shown per record after a single beep.
		/// </summary>
		public static unsafe void CallBackNotification(XRay_CALLBACK* pCallBackInfo, int nCallBackCount)
		{
			if (pCallBackInfo != null && nCallBackCount > 0)
			{
				Console.Beep();
				if (0 < nCallBackCount)
				{
					XRay_CALLBACK* TPointer = pCallBackInfo;
					int TNextCallbackCount = nCallBackCount;
					do
					{
						string TTempNotification = string.Empty;
						// Walks to the terminating NUL to get the name length, then builds the
						// name from that many ANSI bytes.
						sbyte* TLocalTempCallBackInfo = (sbyte*)TPointer;
						if (*TLocalTempCallBackInfo != 0)
						{
							do
							{
								TLocalTempCallBackInfo++;
							}
							while (*TLocalTempCallBackInfo != 0);
						}
						int nLength = (int)(TLocalTempCallBackInfo - (sbyte*)TPointer);
						TTempNotification = TTempNotification + "\"" + new string((sbyte*)TPointer, 0, nLength);
						// The event code sits right after the name field, at byte offset
						// gDeviceNameLength.
						int TEventCode = *(int*)((byte*)TPointer + gDeviceNameLength);
						if (TEventCode == IO_XRayUSB.XRAY_USB_PLUGGED_DEVICE)
						{
							TTempNotification += "\" has been Plugged...";
						}
						else if (TEventCode == IO_XRayUSB.XRAY_USB_UNPLUGGED_DEVICE)
						{
							TTempNotification += "\" has been Unplugged...";
						}
						else
						{
							TTempNotification += "\" has changed to an Unknown state...";
						}
						// ShowDialog blocks, so the next record is reported only after this box
						// closes.
						new DelayMessageBox(TTempNotification).ShowDialog();
						// Steps to the next record: 264 bytes, the 260-byte name field plus the
						// 4-byte event code; two records start at offsets 0 and 264.
						TPointer = (XRay_CALLBACK*)((byte*)TPointer + 264);
						TNextCallbackCount--;
					}
					while (TNextCallbackCount > 0);
				}
			}
		}

		/// <summary>
		/// Registered with the driver for the open device in tsmiReselect_Click, its delegate kept
		/// alive by gDeviceCallbackHandle.
		/// </summary>
		public static unsafe void CallBackEventDevice(int nEventId, void* pCallbackData, uint unSize)
		{
			if (nEventId == IO_XRayUSB.EVENT_XRAY_DETECTED)
			{
				// Reaches the form through the static aInstance, which must be assigned before
				// this callback can fire. Only EVENT_XRAY_DETECTED is handled; every other id is
				// ignored.
				Form1.aInstance.tsslDeviceStatus.Text = Form1.aInstance.mDeviceName() + " : \"XRay detected\"";
				if (Form1.aInstance.aAquiringStatusWindow != null && Form1.aInstance.aAquiringStatusWindow.Visible)
				{
					// The message changes only while the status window opened by mArmDevice is
					// still shown.
					Form1.aInstance.aAquiringStatusWindow.mSetMessage("XRay detected !!!\nAcquiring image...");
				}
			}
		}

		/// <summary>
		/// Shows the Image Processing menu only when the plug-in library loads; Activate starts
		/// unchecked, so images are shown unprocessed until the user turns it on.
		/// </summary>
		private unsafe void CheckProcessingPlugin()
		{
			if (NativeGlobals.mLoadProcessingPluginDll())
			{
				this.tsmiImageProcessingToolStripMenuItem.Visible = true;
				this.tsmiActivateProcessingToolStripMenuItem.Checked = false;
				return;
			}
			// A failed load may leave a library handle behind; it is freed and cleared so no stale
			// handle remains.
			if (NativeGlobals.g_ProcessingHandle != null)
			{
				NativeGlobals.FreeLibrary(NativeGlobals.g_ProcessingHandle);
				NativeGlobals.g_ProcessingHandle = null;
			}
			this.tsmiImageProcessingToolStripMenuItem.Visible = false;
		}

		/// <summary>
		/// Starting values for the processing flags and the eleven plug-in parameters; the flags
		/// start off, and the parameters are what the Parameters dialog shows when first opened.
		/// </summary>
		private unsafe void InitializeProcessingParam()
		{
			this.m_bFfc = false;
			this.m_bDirectXremoval = false;
			this.m_bHistogram = false;
			this.m_bSharpness = false;
			this.m_bContrast = false;
			this.m_bDisplayEnhancement = false;
			this.m_bInversion = false;
			this.m_bPreview = false;
			this.m_dNoiseThresholdCorrection = 100.0;
			this.m_dHistoStretchLowerTreshold = 0.2;
			this.m_dHistoStretchUpperTreshold = 0.2;
			this.m_dSharpnessStrength = 7.0;
			this.m_dSharpnessLowPassFilterStrength = 1.0;
			this.m_dContrastEqualizationStrength = 0.015;
			this.m_dContrastWindowsSize = 50.0;
			this.m_dContrastSaturation = 0.0;
			this.m_dDisplayEnhancementCurve = 0.65;
			this.m_dDisplayEnhancementTranslation = 0.85;
			this.m_dDisplayEnhancementSaturation = 0.25;
			this.m_pusProcessingImage = null;
		}

		/// <summary>
		/// Builds the displayed 8-bit gray bitmap from 12-bit pixel levels: each level is shifted
		/// right by 4 and written to red, green and blue, so 4095 becomes 255 and 2048 becomes 128.
		/// </summary>
		private unsafe void CreateBitmapFromImage(ushort* pusAquiredPixels, uint ulWidth, uint ulHeight, uint ulImageFileSize)
		{
			this.aImage = new Bitmap((int)ulWidth, (int)ulHeight);
			Rectangle TLocalRectangle = new Rectangle(0, 0, (int)ulWidth, (int)ulHeight);
			BitmapData TBitmapData = ((Bitmap)this.aImage).LockBits(TLocalRectangle, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			uint* TUintPointerPix = (uint*)((void*)TBitmapData.Scan0);
			int TIndex = 0;
			// The pixel count is half the byte count; pixels are written linearly, which matches
			// the bitmap rows because a 32-bit pixel row has a stride of exactly width times 4
			// bytes.
			int TLocalImageSize = (int)(ulImageFileSize >> 1);
			if (0 < TLocalImageSize)
			{
				do
				{
					byte TLocalChar = (byte)(pusAquiredPixels[TIndex] >> 4);
					Color TPixel = Color.FromArgb(TLocalChar, TLocalChar, TLocalChar);
					TUintPointerPix[TIndex] = (uint)TPixel.ToArgb();
					TIndex++;
				}
				while (TIndex < TLocalImageSize);
			}
			TBitmapData.Width = (int)ulWidth;
			TBitmapData.Height = (int)ulHeight;
			TBitmapData.Stride = (int)ulWidth << 2;
			TBitmapData.PixelFormat = PixelFormat.Format32bppArgb;
			TBitmapData.Reserved = 0;
			((Bitmap)this.aImage).UnlockBits(TBitmapData);
			// The external viewer gets the same 12-bit pixels that were drawn; TreatImage frees
			// its temporary copy only after this method returns, so the file is written first.
			if (this.m_bAutoSendToExternalViewer)
			{
				this.SendToExternalViewer(pusAquiredPixels);
			}
		}

		/// <summary>
		/// The processing dialog is created once and then reused: its first opening wires
		/// ProcessingEvent to OnProcessing and loads the current settings; later openings only make
		/// it visible again.
		/// </summary>
		private void tsmiParametersToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (this.m_pDlgProcessing == null)
			{
				this.m_pDlgProcessing = new ProcessingDlg();
				this.m_pDlgProcessing.ProcessingEvent += new ProcessingDlg.ProcessingHandler(this.OnProcessing);
				this.DisplayProcessingDlgImageSize();
				this.m_pDlgProcessing.textBoxBitdepth.Text = "16";
				this.m_pDlgProcessing.checkBoxDirectXremoval.Checked = this.m_bDirectXremoval;
				this.m_pDlgProcessing.checkBoxHistogram.Checked = this.m_bHistogram;
				this.m_pDlgProcessing.checkBoxSharpness.Checked = this.m_bSharpness;
				this.m_pDlgProcessing.checkBoxContrast.Checked = this.m_bContrast;
				this.m_pDlgProcessing.checkBoxInversion.Checked = this.m_bInversion;
				this.m_pDlgProcessing.checkBoxDisplay.Checked = this.m_bDisplayEnhancement;
				// Each value is cut to three decimals before it goes into the spin box: 0.015
				// times 1000 gives 15, and 15 / 1000 gives back 0.015; a fourth decimal would be
				// dropped.
				this.m_pDlgProcessing.numericUpDownNoise.Value = Convert.ToDecimal((uint)(this.m_dNoiseThresholdCorrection * 1000.0) / 1000.0);
				this.m_pDlgProcessing.numericUpDownHistogramBlack.Value = Convert.ToDecimal((uint)(this.m_dHistoStretchLowerTreshold * 1000.0) / 1000.0);
				this.m_pDlgProcessing.numericUpDownHistogramWhite.Value = Convert.ToDecimal((uint)(this.m_dHistoStretchUpperTreshold * 1000.0) / 1000.0);
				this.m_pDlgProcessing.numericUpDownSharpnessStrength.Value = Convert.ToDecimal((uint)(this.m_dSharpnessStrength * 1000.0) / 1000.0);
				this.m_pDlgProcessing.numericUpDownSharpnessFilter.Value = Convert.ToDecimal((uint)(this.m_dSharpnessLowPassFilterStrength * 1000.0) / 1000.0);
				this.m_pDlgProcessing.numericUpDownContrastStrenght.Value = Convert.ToDecimal((uint)(this.m_dContrastEqualizationStrength * 1000.0) / 1000.0);
				this.m_pDlgProcessing.numericUpDownContrastWindows.Value = Convert.ToDecimal((uint)(this.m_dContrastWindowsSize * 1000.0) / 1000.0);
				this.m_pDlgProcessing.numericUpDownContrastSaturation.Value = Convert.ToDecimal((uint)(this.m_dContrastSaturation * 1000.0) / 1000.0);
				this.m_pDlgProcessing.numericUpDownDisplayCurve.Value = Convert.ToDecimal((uint)(this.m_dDisplayEnhancementCurve * 1000.0) / 1000.0);
				this.m_pDlgProcessing.numericUpDownDisplayTranslation.Value = Convert.ToDecimal((uint)(this.m_dDisplayEnhancementTranslation * 1000.0) / 1000.0);
				this.m_pDlgProcessing.numericUpDownDisplaySaturation.Value = Convert.ToDecimal((uint)(this.m_dDisplayEnhancementSaturation * 1000.0) / 1000.0);
				this.m_pDlgProcessing.Show();
				return;
			}
			this.m_pDlgProcessing.Visible = true;
			this.m_pDlgProcessing.BringToFront();
		}

		/// <summary>
		/// Copies the dialog's checkboxes and spin boxes back into the fields TreatImage reads; it
		/// needs m_pDlgProcessing to exist, which holds since it runs only from that dialog's
		/// event.
		/// </summary>
		private void UpdateProcessingParameters()
		{
			this.m_bDirectXremoval = this.m_pDlgProcessing.checkBoxDirectXremoval.Checked;
			this.m_bHistogram = this.m_pDlgProcessing.checkBoxHistogram.Checked;
			this.m_bSharpness = this.m_pDlgProcessing.checkBoxSharpness.Checked;
			this.m_bContrast = this.m_pDlgProcessing.checkBoxContrast.Checked;
			this.m_bInversion = this.m_pDlgProcessing.checkBoxInversion.Checked;
			this.m_bDisplayEnhancement = this.m_pDlgProcessing.checkBoxDisplay.Checked;
			this.m_dNoiseThresholdCorrection = Convert.ToDouble(this.m_pDlgProcessing.numericUpDownNoise.Value);
			this.m_dHistoStretchLowerTreshold = Convert.ToDouble(this.m_pDlgProcessing.numericUpDownHistogramBlack.Value);
			this.m_dHistoStretchUpperTreshold = Convert.ToDouble(this.m_pDlgProcessing.numericUpDownHistogramWhite.Value);
			this.m_dSharpnessStrength = Convert.ToDouble(this.m_pDlgProcessing.numericUpDownSharpnessStrength.Value);
			this.m_dSharpnessLowPassFilterStrength = Convert.ToDouble(this.m_pDlgProcessing.numericUpDownSharpnessFilter.Value);
			this.m_dContrastEqualizationStrength = Convert.ToDouble(this.m_pDlgProcessing.numericUpDownContrastStrenght.Value);
			this.m_dContrastWindowsSize = Convert.ToDouble(this.m_pDlgProcessing.numericUpDownContrastWindows.Value);
			this.m_dContrastSaturation = Convert.ToDouble(this.m_pDlgProcessing.numericUpDownContrastSaturation.Value);
			this.m_dDisplayEnhancementCurve = Convert.ToDouble(this.m_pDlgProcessing.numericUpDownDisplayCurve.Value);
			this.m_dDisplayEnhancementTranslation = Convert.ToDouble(this.m_pDlgProcessing.numericUpDownDisplayTranslation.Value);
			this.m_dDisplayEnhancementSaturation = Convert.ToDouble(this.m_pDlgProcessing.numericUpDownDisplaySaturation.Value);
		}

		private void StartImageTreatment()
		{
			this.UpdateProcessingParameters();
			this.TreatImage();
		}

		/// <summary>
		/// CheckOnClick flips Checked first, so TreatImage sees the new state: checking runs the
		/// plug-in on the current buffer, unchecking shows it unprocessed again.
		/// </summary>
		private void tsmiActivateProcessingToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.TreatImage();
		}

		/// <summary>
		/// The viewer path and auto-send flag are kept only when the dialog returns OK, and are
		/// then written to the Parameters key as text, the flag as 1 or 0.
		/// </summary>
		private void tsmiExternalViewer_Click(object sender, EventArgs e)
		{
			ExternalViewer TExternalViewerDlg = new ExternalViewer();
			if (TExternalViewerDlg != null)
			{
				TExternalViewerDlg.textBoxExternalViewer.Text = this.m_strExternalViewerPath;
				TExternalViewerDlg.checkBoxSendToImageJ.Checked = this.m_bAutoSendToExternalViewer;
				if (TExternalViewerDlg.ShowDialog(this) == DialogResult.OK)
				{
					this.m_strExternalViewerPath = TExternalViewerDlg.textBoxExternalViewer.Text;
					this.m_bAutoSendToExternalViewer = TExternalViewerDlg.checkBoxSendToImageJ.Checked;
					RegistryKey registrySubKey = Application.UserAppDataRegistry.CreateSubKey("Parameters");
					registrySubKey.SetValue("ExternalViewerPath", this.m_strExternalViewerPath);
					registrySubKey.SetValue("AutoSendToExternalViewer", this.m_bAutoSendToExternalViewer ? "1" : "0");
					registrySubKey.Close();
				}
			}
			TExternalViewerDlg.Dispose();
		}

		/// <summary>
		/// Loads each saved setting from the Parameters key under the user's application data
		/// registry, writing the default back when a value is absent, so the key is complete after
		/// the first run.
		/// </summary>
		private void InitRegistryBase()
		{
			RegistryKey registrySubKey = Application.UserAppDataRegistry.CreateSubKey("Parameters");
			try
			{
				if (registrySubKey.GetValue("ExternalViewerPath") == null)
				{
					registrySubKey.SetValue("ExternalViewerPath", "");
					this.m_strExternalViewerPath = "";
				}
				else
				{
					this.m_strExternalViewerPath = registrySubKey.GetValue("ExternalViewerPath").ToString();
				}
				if (registrySubKey.GetValue("AutoSendToExternalViewer") == null)
				{
					registrySubKey.SetValue("AutoSendToExternalViewer", "0");
					this.m_bAutoSendToExternalViewer = false;
				}
				else
				{
					// Flags are stored as text; any value other than 0 reads as true.
					this.m_bAutoSendToExternalViewer = registrySubKey.GetValue("AutoSendToExternalViewer").ToString() != "0";
				}
				if (registrySubKey.GetValue("EnableImagesAcquisition") == null)
				{
					registrySubKey.SetValue("EnableImagesAcquisition", "0");
					this.m_bImagesAcquisition = false;
				}
				else
				{
					this.m_bImagesAcquisition = registrySubKey.GetValue("EnableImagesAcquisition").ToString() != "0";
				}
				if (registrySubKey.GetValue("NbImagesToAquire") == null)
				{
					registrySubKey.SetValue("NbImagesToAquire", "1");
					this.m_nNbImagesToAquire = 1;
				}
				else
				{
					// Numbers are stored as decimal text; a value that does not parse throws, the
					// catch below shows the message, and the settings after it keep the values
					// they had.
					this.m_nNbImagesToAquire = Convert.ToInt32(registrySubKey.GetValue("NbImagesToAquire").ToString());
				}
				if (registrySubKey.GetValue("ImagesOutputFolder") == null)
				{
					registrySubKey.SetValue("ImagesOutputFolder", "");
					this.m_strImagesOutputFolder = "";
				}
				else
				{
					this.m_strImagesOutputFolder = registrySubKey.GetValue("ImagesOutputFolder").ToString();
				}
				if (registrySubKey.GetValue("GenerateFfc") == null)
				{
					registrySubKey.SetValue("GenerateFfc", "0");
					this.m_bGenerateFfc = false;
				}
				else
				{
					this.m_bGenerateFfc = registrySubKey.GetValue("GenerateFfc").ToString() != "0";
				}
				if (registrySubKey.GetValue("FfcCalulatorPath") == null)
				{
					// The FFC calculator defaults to ffc_calculator.exe in the program folder.
					registrySubKey.SetValue("FfcCalulatorPath", this.aAppDir + "\\ffc_calculator.exe");
					this.m_strFfcCalulatorPath = this.aAppDir + "\\ffc_calculator.exe";
				}
				else
				{
					this.m_strFfcCalulatorPath = registrySubKey.GetValue("FfcCalulatorPath").ToString();
				}
				if (registrySubKey.GetValue("FfcFileName") == null)
				{
					registrySubKey.SetValue("FfcFileName", "Image");
					this.m_strFfcFileName = "Image";
				}
				else
				{
					this.m_strFfcFileName = registrySubKey.GetValue("FfcFileName").ToString();
				}
				if (registrySubKey.GetValue("FfcOutputFolder") == null)
				{
					registrySubKey.SetValue("FfcOutputFolder", "");
					this.m_strFfcOutputFolder = "";
				}
				else
				{
					this.m_strFfcOutputFolder = registrySubKey.GetValue("FfcOutputFolder").ToString();
				}
				if (registrySubKey.GetValue("StripeHpFilter") == null)
				{
					registrySubKey.SetValue("StripeHpFilter", "0");
					this.m_bStripeHpFilter = false;
				}
				else
				{
					this.m_bStripeHpFilter = registrySubKey.GetValue("StripeHpFilter").ToString() != "0";
				}
				if (registrySubKey.GetValue("EnableStatistics") == null)
				{
					registrySubKey.SetValue("EnableStatistics", "0");
					this.m_bEnableStatistics = false;
				}
				else
				{
					this.m_bEnableStatistics = registrySubKey.GetValue("EnableStatistics").ToString() != "0";
				}
				if (registrySubKey.GetValue("RoiX") == null)
				{
					registrySubKey.SetValue("RoiX", "0");
					this.m_nRoiX = 0;
				}
				else
				{
					this.m_nRoiX = Convert.ToInt32(registrySubKey.GetValue("RoiX").ToString());
				}
				if (registrySubKey.GetValue("RoiY") == null)
				{
					registrySubKey.SetValue("RoiY", "0");
					this.m_nRoiY = 0;
				}
				else
				{
					this.m_nRoiY = Convert.ToInt32(registrySubKey.GetValue("RoiY").ToString());
				}
				if (registrySubKey.GetValue("RoiWidth") == null)
				{
					// -1 is the default for the ROI size and exposure limits; the values go to the
					// driver as they are in mSendStatisticsParameters.
					registrySubKey.SetValue("RoiWidth", "-1");
					this.m_nRoiWidth = -1;
				}
				else
				{
					this.m_nRoiWidth = Convert.ToInt32(registrySubKey.GetValue("RoiWidth").ToString());
				}
				// The ROI height is stored under the name Height, the same name the statistics
				// dialog writes back.
				if (registrySubKey.GetValue("Height") == null)
				{
					registrySubKey.SetValue("Height", "-1");
					this.m_nRoiHeight = -1;
				}
				else
				{
					this.m_nRoiHeight = Convert.ToInt32(registrySubKey.GetValue("Height").ToString());
				}
				if (registrySubKey.GetValue("MinExposureLsb") == null)
				{
					registrySubKey.SetValue("MinExposureLsb", "-1");
					this.m_nMinExposureLsb = -1;
				}
				else
				{
					this.m_nMinExposureLsb = Convert.ToInt32(registrySubKey.GetValue("MinExposureLsb").ToString());
				}
				if (registrySubKey.GetValue("MaxExposureLsb") == null)
				{
					registrySubKey.SetValue("MaxExposureLsb", "-1");
					this.m_nMaxExposureLsb = -1;
				}
				else
				{
					this.m_nMaxExposureLsb = Convert.ToInt32(registrySubKey.GetValue("MaxExposureLsb").ToString());
				}
				if (registrySubKey.GetValue("ExcludeCutCorners") == null)
				{
					registrySubKey.SetValue("ExcludeCutCorners", "0");
					this.m_bExcludeCutCorners = false;
				}
				else
				{
					this.m_bExcludeCutCorners = registrySubKey.GetValue("ExcludeCutCorners").ToString() != "0";
				}
				if (registrySubKey.GetValue("LogFolder") == null)
				{
					registrySubKey.SetValue("LogFolder", "");
					this.m_strLogFolderName = "";
				}
				else
				{
					this.m_strLogFolderName = registrySubKey.GetValue("LogFolder").ToString();
				}
				if (registrySubKey.GetValue("LogFileName") == null)
				{
					registrySubKey.SetValue("LogFileName", "");
					this.m_strLogFileName = "";
				}
				else
				{
					this.m_strLogFileName = registrySubKey.GetValue("LogFileName").ToString();
				}
				if (registrySubKey.GetValue("LogTrunc") == null)
				{
					registrySubKey.SetValue("LogTrunc", "0");
					this.m_bLogTrunc = false;
				}
				else
				{
					this.m_bLogTrunc = registrySubKey.GetValue("LogTrunc").ToString() != "0";
				}
				if (registrySubKey.GetValue("LogLimitMaxFileSize") == null)
				{
					registrySubKey.SetValue("LogLimitMaxFileSize", "0");
					this.m_bLogLimitMaxFileSize = false;
				}
				else
				{
					this.m_bLogLimitMaxFileSize = registrySubKey.GetValue("LogLimitMaxFileSize").ToString() != "0";
				}
				if (registrySubKey.GetValue("LogMaxFileSize") == null)
				{
					registrySubKey.SetValue("LogMaxFileSize", "400");
					this.m_nLogMaxFileSize = 400;
				}
				else
				{
					this.m_nLogMaxFileSize = Convert.ToInt32(registrySubKey.GetValue("LogMaxFileSize").ToString());
				}
			}
			catch (Exception exception)
			{
				MessageBox.Show("Error InitRegistryBase:\t\"" + exception.Message + "\"\n", "Error...", MessageBoxButtons.OK);
			}
			// The key is closed whether or not reading failed.
			registrySubKey.Close();
		}

		/// <summary>
		/// File version of the running assembly in the form major.minor.build with a leading space
		/// and v, appended to the window title; file version 2.1.5 gives v2.1.5.
		/// </summary>
		private string GetVersion()
		{
			FileVersionInfo TVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
			return string.Format(" v{0}.{1}.{2}", TVersionInfo.FileMajorPart, TVersionInfo.FileMinorPart, TVersionInfo.FileBuildPart);
		}

		/// <summary>
		/// Runs on each ProcessingEvent of the dialog; while Activate Processing is unchecked
		/// nothing happens and the dialog values are not yet copied into the fields.
		/// </summary>
		private void OnProcessing(object sender, ProcessingEventArgs e)
		{
			if (this.tsmiActivateProcessingToolStripMenuItem.Checked)
			{
				this.StartImageTreatment();
			}
		}

		private unsafe void readWriteRegistersToolStripMenuItem_Click(object sender, EventArgs e)
		{
			RegisterReadWrite RegisterDlg = new RegisterReadWrite(this.aDeviceHandle);
			if (RegisterDlg != null)
			{
				RegisterDlg.ShowDialog(this);
			}
			RegisterDlg.Dispose();
		}

		/// <summary>
		/// The finally block makes base.Dispose(true) run even when disposing the designer
		/// components throws; the return takes effect only after it.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.DisposeComponents();
					return;
				}
				finally
				{
					base.Dispose(true);
				}
			}
			base.Dispose(false);
		}

		/// <summary>
		/// These static handles keep the callback delegates alive while the driver holds them, and
		/// are shared by every window in the process.
		/// </summary>
		private static GCHandle gPlugCallbackHandle;

		private static GCHandle gDeviceCallbackHandle;

		private unsafe delegate void myCALLBACKDelegate(XRay_CALLBACK* pCallBackInfo, int nCallBackCount);

		private unsafe delegate void myCALLBACKEventDelegate(int nEventId, void* pCallbackData, uint unSize);

		/// <summary>
		/// Size of one device-name slot in the search buffer and of the name field in a callback
		/// record.
		/// </summary>
		private const int gDeviceNameLength = 260;

		/// <summary>
		/// Capacity of the search buffer: 8 slots of 260 bytes, 2080 bytes in all.
		/// </summary>
		private const int gMaxDevices = 8;

		/// <summary>
		/// Wait limit passed to XRay_WaitForImageApi on each arm.
		/// </summary>
		private const int gWaitForImageTimeout = 20000;

		/// <summary>
		/// Position of this window's sensor in the search list; its integer value indexes the name
		/// slots.
		/// </summary>
		private tThreadNb aThreadNb;

		/// <summary>
		/// Mode of the last successful arm, reused by mAquiringDone when it re-arms.
		/// </summary>
		private EXRayArmDeviceMode aArmMode;

		/// <summary>
		/// Kept in a field so the same delegate can be given back to the driver on disconnect.
		/// </summary>
		private myCALLBACKEventDelegate aDeviceEventDelegate;

		private int aImageWidth;

		private int aImageHeight;

		/// <summary>
		/// Bit depth of the buffer: 12 for acquired or raw-file images and 16 for images opened
		/// from a bitmap file; TreatImage scales anything above 12 down for display.
		/// </summary>
		private int aImageBitDepth;

		/// <summary>
		/// The window of one launcher thread: it opens the sensor of that thread, the first sensor
		/// found for Thread1 and the second for Thread2.
		/// </summary>
		public Form1(tThreadNb pThreadNb) : this()
		{
			this.aThreadNb = pThreadNb;
			// aInstance is set before the device is opened, because the event callback registered
			// there reaches the window through it.
			Form1.aInstance = this;
			// One print document is shared by the print, preview and page setup dialogs, so a page
			// setup change applies to both printing and preview.
			this.aPrintDocument = new PrintDocument();
			this.aPrintDocument.PrintPage += new PrintPageEventHandler(this.mPrintWork);
			this.prntdlgPrintDialog.Document = this.aPrintDocument;
			this.prntprvwdlgPrintPreviewDialog.Document = this.aPrintDocument;
			this.pgstpdlgPageSetupDialog.Document = this.aPrintDocument;
			// Registry settings and processing defaults are loaded before the device search, since
			// opening the device sends the statistics settings read here.
			this.InitRegistryBase();
			this.InitializeProcessingParam();
			this.CheckProcessingPlugin();
			this.Text += this.GetVersion();
			// Searches and opens this window's sensor at start-up, the same as choosing Re-select.
			this.tsmiReselect_Click(this, EventArgs.Empty);
		}

		private unsafe string mDeviceName()
		{
			// Reads the NUL-terminated ANSI name from the unmanaged buffer; it is empty until a
			// device is selected.
			return new string(this.aDeviceNameSelected);
		}

		private unsafe IntPtr mDeviceHandle()
		{
			return new IntPtr(this.aDeviceHandle);
		}

		/// <summary>
		/// For example Arm with -11 shows Arm failed: followed by USB Device Not Connected in
		/// quotes.
		/// </summary>
		private void mShowDriverError(string pAction, int pResult)
		{
			Form1.mShowError(pAction + " failed: " + Form1.mResultToString(pResult));
		}

		private static void mShowError(string pMessage)
		{
			MessageBox.Show("\tError :\t" + pMessage + "\n", "Error...", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		private unsafe void tsmiReselect_Click(object sender, EventArgs e)
		{
			// The count goes in as the buffer capacity and comes back as the number of names
			// written.
			int TDeviceCount = gMaxDevices;
			// The previous list is freed and a fresh 2080-byte buffer is allocated on every
			// search.
			Marshal.FreeHGlobal(new IntPtr(this.aDeviceNameList));
			this.aDeviceNameList = (sbyte*)Marshal.AllocHGlobal(gDeviceNameLength * gMaxDevices);
			int TResult = IO_XRayUSB.XRay_SearchDevicesApi(new IntPtr(this.aDeviceNameList), ref TDeviceCount, IO_XRayUSB.XRAY_FLAGS_ALL_SENSORS | IO_XRayUSB.XRAY_FLAGS_ALL_DEVICES);
			// Success and -3, the more-devices warning, both leave a usable list; any other result
			// counts as no device.
			this.aDeviceListCount = (TResult == 0 || TResult == -3) ? TDeviceCount : 0;
			// The list must reach this window's position: with one sensor found, index 0 opens it
			// but index 1 reports no sensor and leaves the device items disabled.
			if (this.aDeviceListCount <= (int)this.aThreadNb)
			{
				this.tsslDeviceStatus.Text = "No sensor found " + Form1.mResultToString(TResult);
				this.mEnableDeviceRelatedMenuItem();
				return;
			}
			Marshal.FreeHGlobal(new IntPtr(this.aDeviceNameSelected));
			// Copies the chosen 260-byte slot into a separate ANSI string, freeing the previous
			// one, so the name stays valid after the list is replaced.
			this.aDeviceNameSelected = (sbyte*)Marshal.StringToHGlobalAnsi(new string(this.aDeviceNameList + gDeviceNameLength * (int)this.aThreadNb));
			this.aDeviceSelected = true;
			IO_XRayUSB.XRay_DEVICE_INFO TDeviceInfo;
			TResult = IO_XRayUSB.XRay_GetDeviceInfoApi(this.mDeviceName(), out TDeviceInfo);
			IntPtr THandle = IntPtr.Zero;
			if (TResult == 0)
			{
				// The sensor type is stored before opening because the parameter calls need it.
				this.aSensorType = TDeviceInfo.eSensorType;
				TResult = IO_XRayUSB.XRay_OpenDeviceApi(this.mDeviceName(), out THandle);
			}
			if (TResult != 0)
			{
				this.tsslDeviceStatus.Text = this.mDeviceName() + " : " + Form1.mResultToString(TResult);
				this.mEnableDeviceRelatedMenuItem();
				return;
			}
			this.aDeviceHandle = THandle.ToPointer();
			this.aDeviceOpened = true;
			this.aDeviceEventDelegate = new myCALLBACKEventDelegate(Form1.CallBackEventDevice);
			// The GCHandle keeps the delegate from being collected while the driver holds its
			// function pointer; it is freed on disconnect.
			Form1.gDeviceCallbackHandle = GCHandle.Alloc(this.aDeviceEventDelegate);
			IO_XRayUSB.XRay_RegisterDeviceCallbackApi(THandle, this.aDeviceEventDelegate);
			this.mEnableDeviceRelatedMenuItem();
			this.tsslDeviceStatus.Text = this.mDeviceName() + " : \"Opened\"";
			// Each successful open pushes the statistics settings, and the sensor configuration
			// lines when that option is on, so the device matches the saved settings.
			this.mSendStatisticsParameters();
			if (this.m_bEnableSensorConfig)
			{
				this.mSendSensorConfig();
			}
		}

		/// <summary>
		/// Unregisters the event callback before closing the handle, then clears the state flags so
		/// the menu goes back to Re-select; the name buffer is kept so the status line can still
		/// show it.
		/// </summary>
		private unsafe void tsmiDisconnect_Click(object sender, EventArgs e)
		{
			IO_XRayUSB.XRay_UnregisterDeviceCallbackApi(this.mDeviceHandle(), this.aDeviceEventDelegate);
			if (Form1.gDeviceCallbackHandle.IsAllocated)
			{
				Form1.gDeviceCallbackHandle.Free();
			}
			int TResult = IO_XRayUSB.XRay_CloseDeviceApi(this.mDeviceHandle());
			this.aDeviceHandle = null;
			this.aDeviceOpened = false;
			this.aDeviceSelected = false;
			this.aDeviceArmed = false;
			this.mEnableDeviceRelatedMenuItem();
			this.tsslDeviceStatus.Text = this.mDeviceName() + " : " + (TResult == 0 ? "\"Disconnected\"" : Form1.mResultToString(TResult));
		}

		/// <summary>
		/// Driver info fields are fixed-size char arrays padded with NUL; trailing NULs are cut, so
		/// AB followed by two NULs gives AB.
		/// </summary>
		private static string mCharsToString(char[] pChars)
		{
			return new string(pChars).TrimEnd('\0');
		}

		/// <summary>
		/// Shows each char as two hex digits of its low byte, so A gives 41 and a char of 0x1FF
		/// gives FF; the chars 10 and 255 give 0AFF.
		/// </summary>
		private static string mCharsToHex(char[] pChars)
		{
			string THex = string.Empty;
			foreach (char TChar in pChars)
			{
				THex += ((byte)TChar).ToString("X2");
			}
			return THex;
		}

		/// <summary>
		/// Shows the sensor size, the identification strings and the EEPROM user data; the two
		/// spare fields are shown as hex because they hold raw bytes.
		/// </summary>
		private void tsmiGetIdentification_Click(object sender, EventArgs e)
		{
			IO_XRayUSB.XRay_SENSOR_INFO TInfo;
			int TResult = IO_XRayUSB.XRay_GetSensorInfoApi(this.mDeviceHandle(), out TInfo);
			if (TResult != 0)
			{
				this.mShowDriverError("Get identification", TResult);
				return;
			}
			string TText = "Size :\t\t" + TInfo.usWidth + " x " + TInfo.usHeight
				+ "\nChip number :\t" + Form1.mCharsToString(TInfo.pcChipNumber) + "\nChip version :\t" + Form1.mCharsToString(TInfo.pcChipVersion)
				+ "\nClient code :\t" + Form1.mCharsToString(TInfo.pcClientCode) + "\nClient variant :\t" + Form1.mCharsToString(TInfo.pcClientVar)
				+ "\nSerial number :\t" + Form1.mCharsToString(TInfo.pcSerialNumber) + "\nID :\t\t" + Form1.mCharsToString(TInfo.pcID)
				+ "\nLaser ID :\t" + Form1.mCharsToString(TInfo.pcLaserUnicID)
				+ "\nUser name :\t" + Form1.mCharsToString(TInfo.EepromInfo.pcUserName)
				+ "\nSpare 1 :\t" + Form1.mCharsToHex(TInfo.EepromInfo.pcSpare1) + "\nSpare 2 :\t" + Form1.mCharsToHex(TInfo.EepromInfo.pcSpare2);
			MessageBox.Show(TText, this.mDeviceName() + " identification", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		private void tsmiAutoTest_Click(object sender, EventArgs e)
		{
			int TTestResult;
			// Runs auto test 1; the call result says whether the test ran, and TTestResult says
			// whether it passed, 0 meaning passed.
			int TResult = IO_XRayUSB.XRay_AutoTestApi(this.mDeviceHandle(), IO_XRayUSB.XRAY_AUTO_TEST_1, out TTestResult);
			if (TResult != 0)
			{
				this.mShowDriverError("Auto test", TResult);
				return;
			}
			MessageBox.Show("Auto test 1 : " + (TTestResult == 0 ? "passed" : "failed (" + TTestResult + ")"), this.mDeviceName() + " auto test", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		private void tsmiEepromWrite_Click(object sender, EventArgs e)
		{
			EEpromWriteParams TEepromDlg = new EEpromWriteParams();
			if (DialogResult.OK == TEepromDlg.ShowDialog(this))
			{
				IO_XRayUSB.XRay_EEPROM_INFO TEeprom = new IO_XRayUSB.XRay_EEPROM_INFO();
				string TUserName = TEepromDlg.mGetUserName();
				// The user name goes into a 16-char array with at most 15 chars copied, so the
				// last char stays NUL; a 20-char name keeps its first 15.
				TEeprom.pcUserName = new char[16];
				TUserName.CopyTo(0, TEeprom.pcUserName, 0, Math.Min(15, TUserName.Length));
				// The spare fields are built from the dialog's hex text as 16 and 32 bytes.
				TEeprom.pcSpare1 = TEepromDlg.mGetHexBytes(TEepromDlg.mGetSpare1(), 16);
				TEeprom.pcSpare2 = TEepromDlg.mGetHexBytes(TEepromDlg.mGetSpare2(), 32);
				int TResult = IO_XRayUSB.XRay_SetSensorInfoApi(this.mDeviceHandle(), TEeprom);
				if (TResult != 0)
				{
					this.mShowDriverError("Eeprom write", TResult);
				}
			}
			TEepromDlg.Dispose();
		}

		private void tsmiConfigure_Click(object sender, EventArgs e)
		{
			DeviceConfiguration TConfigurationDlg = new DeviceConfiguration();
			if (DialogResult.OK == TConfigurationDlg.ShowDialog(this))
			{
				IO_XRayUSB.XRay_PARAM_DEMONIAC TParam;
				// The current parameters are read first so the fields the dialog does not set keep
				// their device values when written back.
				int TResult = IO_XRayUSB.XRay_GetParametersApi(this.mDeviceHandle(), out TParam, this.aSensorType);
				if (TResult == 0)
				{
					TParam.nIntegerMode = TConfigurationDlg.mGetIntegerMode();
					TParam.nIntegrationTime = TConfigurationDlg.mGetIntegrationTime();
					TParam.nBiningMode = TConfigurationDlg.mGetBiningMode();
					TParam.nTriggerMode = TConfigurationDlg.mGetTriggerMode();
					TParam.nTriggeringLevel = TConfigurationDlg.mGetTriggerModeLevel();
					TParam.nChainOffsetSelection = TConfigurationDlg.mGetChainOffsetSelection() ? 1 : 0;
					TParam.nManualChainOffset = TConfigurationDlg.mGetChainOffset();
					TParam.nAutoRearm = TConfigurationDlg.mGetAutoRearm() ? 1 : 0;
					TParam.nGain = TConfigurationDlg.mGetGain();
					TResult = IO_XRayUSB.XRay_SetParametersApi(this.mDeviceHandle(), ref TParam, this.aSensorType);
				}
				if (TResult != 0)
				{
					this.mShowDriverError("Configure", TResult);
				}
				else
				{
					// Local state follows the device only after the write succeeds; binning mode 1
					// makes the next acquisitions half width and half height.
					this.aAutoRearm = TConfigurationDlg.mGetAutoRearm();
					this.m_bBinning = (TParam.nBiningMode == 1);
					this.tsslDeviceStatus.Text = this.mDeviceName() + " : \"Configured\"";
				}
			}
			TConfigurationDlg.Dispose();
		}

		/// <summary>
		/// Arms the device and starts one wait: on success it marks the device armed, which
		/// disables Arm, clears the cancel and error flags of the previous wait, opens the status
		/// window and starts the acquiring thread.
		/// </summary>
		private void mArmDevice(EXRayArmDeviceMode pMode)
		{
			int TResult = IO_XRayUSB.XRay_ArmDeviceApi(this.mDeviceHandle(), (int)pMode);
			if (TResult != 0)
			{
				this.mShowDriverError("Arm", TResult);
				return;
			}
			this.aArmMode = pMode;
			this.aDeviceArmed = true;
			this.aAquiringCancelled = false;
			this.aAquiringError = false;
			this.mEnableDeviceRelatedMenuItem();
			this.tsslDeviceStatus.Text = this.mDeviceName() + " : \"Armed\"";
			this.aAquiringStatusWindow = new AquiringStatus();
			this.aAquiringStatusWindow.btnCancel.Click += new EventHandler(this.mCancelAquiring);
			this.aAquiringStatusWindow.mSetMessage("Waiting for XRay...");
			this.aAquiringStatusWindow.Show(this);
			this.aAquiringThread = new Thread(new ThreadStart(this.mAquiringProcess));
			// A background thread does not keep the process running, so exiting while the device
			// waits is not held up by it.
			this.aAquiringThread.IsBackground = true;
			this.aAquiringThread.Start();
		}

		private void mCancelAquiring(object sender, EventArgs e)
		{
			// The flag is set before disarming, so when the disarmed wait returns mAquiringDone
			// reports a cancel and not an error.
			this.aAquiringCancelled = true;
			IO_XRayUSB.XRay_DisarmDeviceApi(this.mDeviceHandle());
		}

		/// <summary>
		/// Waits for the image on the acquiring thread, reads it, and hands it to the UI thread.
		/// </summary>
		private unsafe void mAquiringProcess()
		{
			// Runs on the acquiring thread; no control is touched here, the result reaching the UI
			// through the posted mAquiringDone call.
			IntPtr THandle = this.mDeviceHandle();
			int TResult = IO_XRayUSB.XRay_WaitForImageApi(THandle, gWaitForImageTimeout);
			int TImageFileSize = 0;
			int TContextualDataSize = 0;
			IO_XRayUSB.XRay_SENSOR_INFO TInfo = new IO_XRayUSB.XRay_SENSOR_INFO();
			IO_XRayUSB.XRay_PARAM_DEMONIAC TParam;
			if (TResult == 0)
			{
				IO_XRayUSB.XRay_GetImageFileSizeApi(THandle, out TImageFileSize);
				IO_XRayUSB.XRay_GetContextualDatasSizeApi(THandle, out TContextualDataSize);
				// The previous image buffer is freed and a new one of the driver's image size
				// allocated, so the buffer matches this image.
				Marshal.FreeHGlobal(new IntPtr(NativeGlobals.g_pusPixelsForUsb));
				NativeGlobals.g_pusPixelsForUsb = (ushort*)Marshal.AllocHGlobal(TImageFileSize);
				// One byte more than the contextual data size leaves room for the NUL that
				// PtrToStringAnsi stops at.
				IntPtr TContextualData = Marshal.AllocHGlobal(TContextualDataSize + 1);
				TResult = IO_XRayUSB.XRay_GetImageFileApi(THandle, new IntPtr(NativeGlobals.g_pusPixelsForUsb), TImageFileSize, this.aContextualDataEnabled ? TContextualData : IntPtr.Zero, this.aContextualDataEnabled ? TContextualDataSize : 0);
				// A positive result is the number of bytes read, kept as the image size; zero is
				// turned into the generic failure -1, and a negative code is kept as the error.
				if (TResult > 0)
				{
					this.vImageFileSize = TResult;
					this.aContextualData = this.aContextualDataEnabled ? Marshal.PtrToStringAnsi(TContextualData) : string.Empty;
					TResult = IO_XRayUSB.XRay_GetSensorInfoApi(THandle, out TInfo);
				}
				else if (TResult == 0)
				{
					TResult = -1;
				}
				Marshal.FreeHGlobal(TContextualData);
				if (TResult == 0)
				{
					// Re-reads binning from the device, so the halving below uses the device's
					// current setting.
					TResult = IO_XRayUSB.XRay_GetParametersApi(THandle, out TParam, this.aSensorType);
					this.m_bBinning = (TParam.nBiningMode == 1);
				}
			}
			this.aAquiringError = (TResult != 0);
			// With binning the image is half the sensor size in each direction: a 1500 x 1000
			// sensor gives 750 x 500. On failure the sizes may be 0, but mAquiringDone uses them
			// only on success.
			int TWidth = this.m_bBinning ? TInfo.usWidth / 2 : TInfo.usWidth;
			int THeight = this.m_bBinning ? TInfo.usHeight / 2 : TInfo.usHeight;
			// A window closed while armed has no one left to show the image.
			if (this.IsHandleCreated && !this.IsDisposed)
			{
				this.BeginInvoke(new MethodInvoker(delegate { this.mAquiringDone(TResult, TWidth, THeight); }));
			}
		}

		/// <summary>
		/// Runs on the UI thread once per wait, after mAquiringProcess posts it: closes the status
		/// window, re-enables Arm, then reports a cancel or an error, or shows and handles the new
		/// image.
		/// </summary>
		private unsafe void mAquiringDone(int pResult, int pWidth, int pHeight)
		{
			this.aDeviceArmed = false;
			this.aAquiringStatusWindow.Dispose();
			this.aAquiringStatusWindow = null;
			this.mEnableDeviceRelatedMenuItem();
			if (this.aAquiringCancelled)
			{
				this.tsslDeviceStatus.Text = this.mDeviceName() + " : \"Acquisition cancelled\"";
				return;
			}
			if (this.aAquiringError)
			{
				this.tsslDeviceStatus.Text = this.mDeviceName() + " : " + Form1.mResultToString(pResult);
				this.mShowDriverError("Acquisition", pResult);
				return;
			}
			this.aImageWidth = pWidth;
			this.aImageHeight = pHeight;
			// Acquired images are 12-bit, so TreatImage draws them without scaling.
			this.aImageBitDepth = 12;
			this.TreatImage();
			this.mEnablePictureRelatedMenuItem(true);
			this.tsslDeviceStatus.Text = this.mDeviceName() + " : \"Image acquired\"";
			this.mShowStatistics();
			// The series save runs before the re-arm test because it sets m_bImageAcqForceRearm,
			// which decides whether another image is taken.
			if (this.m_bImagesAcquisition)
			{
				this.mSaveAcquiredImage();
			}
			if (this.aAutoRearm || this.m_bImageAcqForceRearm)
			{
				// Re-arming starts a fresh status window and thread for the next image.
				this.mArmDevice(this.aArmMode);
			}
		}

		/// <summary>
		/// Shows the driver's statistics of the last image in the status bar when statistics are
		/// on; a failed call shows the error there instead of in a box. Any status other than under
		/// or over exposure is shown as good, for example Good exposure (min 120, max 3900, mean
		/// 2010.5).
		/// </summary>
		private void mShowStatistics()
		{
			if (!this.m_bEnableStatistics)
			{
				return;
			}
			int TMin;
			int TMax;
			double TMean;
			double TStdDev;
			IO_XRayUSB.tExposureStatus TStatus;
			int TResult = IO_XRayUSB.XRay_GetStatisticsApi(this.mDeviceHandle(), out TMin, out TMax, out TMean, out TStdDev, out TStatus);
			if (TResult != 0)
			{
				this.toolStripStatusExpositionLevel.Text = "Statistics : " + Form1.mResultToString(TResult);
				return;
			}
			string TLevel = (TStatus == IO_XRayUSB.tExposureStatus.eUnderExposure) ? "Under exposure" : ((TStatus == IO_XRayUSB.tExposureStatus.eOverExposure) ? "Over exposure" : "Good exposure");
			this.toolStripStatusExpositionLevel.Text = string.Format("{0} (min {1}, max {2}, mean {3:F1})", TLevel, TMin, TMax, TMean);
		}

		private void mSendStatisticsParameters()
		{
			// Sends the ROI and exposure limits, then the enable flag; the flag is sent only when
			// the limits were accepted, and one error box covers both calls.
			int TResult = IO_XRayUSB.XRay_SetStatisticsParametersApi(this.mDeviceHandle(), this.m_nRoiX, this.m_nRoiY, this.m_nRoiWidth, this.m_nRoiHeight, this.m_nMinExposureLsb, this.m_nMaxExposureLsb, this.m_bExcludeCutCorners ? 1 : 0);
			if (TResult == 0)
			{
				TResult = IO_XRayUSB.XRay_EnableStatisticsApi(this.mDeviceHandle(), this.m_bEnableStatistics ? 1 : 0);
			}
			if (TResult != 0)
			{
				this.mShowDriverError("Image statistics", TResult);
			}
		}

		/// <summary>
		/// On OK the settings are saved to the registry and sent to the device; with statistics off
		/// the exposure label returns to its idle text.
		/// </summary>
		private void imageStatisticsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ImageStatistics TStatisticsDlg = new ImageStatistics();
			TStatisticsDlg.checkBoxEnableStatistics.Checked = this.m_bEnableStatistics;
			TStatisticsDlg.numericUpDownRoiX.Value = this.m_nRoiX;
			TStatisticsDlg.numericUpDownRoiY.Value = this.m_nRoiY;
			TStatisticsDlg.numericUpDownRoiWidth.Value = this.m_nRoiWidth;
			TStatisticsDlg.numericUpDownRoiHeight.Value = this.m_nRoiHeight;
			TStatisticsDlg.numericUpDownMinExposure.Value = this.m_nMinExposureLsb;
			TStatisticsDlg.numericUpDownMaxExposure.Value = this.m_nMaxExposureLsb;
			TStatisticsDlg.checkBoxExcludeCutCorners.Checked = this.m_bExcludeCutCorners;
			if (DialogResult.OK == TStatisticsDlg.ShowDialog(this))
			{
				this.m_bEnableStatistics = TStatisticsDlg.checkBoxEnableStatistics.Checked;
				this.m_nRoiX = (int)TStatisticsDlg.numericUpDownRoiX.Value;
				this.m_nRoiY = (int)TStatisticsDlg.numericUpDownRoiY.Value;
				this.m_nRoiWidth = (int)TStatisticsDlg.numericUpDownRoiWidth.Value;
				this.m_nRoiHeight = (int)TStatisticsDlg.numericUpDownRoiHeight.Value;
				this.m_nMinExposureLsb = (int)TStatisticsDlg.numericUpDownMinExposure.Value;
				this.m_nMaxExposureLsb = (int)TStatisticsDlg.numericUpDownMaxExposure.Value;
				this.m_bExcludeCutCorners = TStatisticsDlg.checkBoxExcludeCutCorners.Checked;
				RegistryKey registrySubKey = Application.UserAppDataRegistry.CreateSubKey("Parameters");
				registrySubKey.SetValue("EnableStatistics", this.m_bEnableStatistics ? "1" : "0");
				registrySubKey.SetValue("RoiX", this.m_nRoiX.ToString());
				registrySubKey.SetValue("RoiY", this.m_nRoiY.ToString());
				registrySubKey.SetValue("RoiWidth", this.m_nRoiWidth.ToString());
				registrySubKey.SetValue("Height", this.m_nRoiHeight.ToString());
				registrySubKey.SetValue("MinExposureLsb", this.m_nMinExposureLsb.ToString());
				registrySubKey.SetValue("MaxExposureLsb", this.m_nMaxExposureLsb.ToString());
				registrySubKey.SetValue("ExcludeCutCorners", this.m_bExcludeCutCorners ? "1" : "0");
				registrySubKey.Close();
				this.mSendStatisticsParameters();
				if (!this.m_bEnableStatistics)
				{
					this.toolStripStatusExpositionLevel.Text = "Exposition Level";
				}
			}
			TStatisticsDlg.Dispose();
		}

		/// <summary>
		/// Reads two extended parameters at their driver addresses, shows them, and writes both
		/// back on OK; each pair of calls stops at the first failure, so a failed first write
		/// leaves the second unwritten.
		/// </summary>
		private void tsmiAdvancedParameters_Click(object sender, EventArgs e)
		{
			int TXFilterDetection;
			int TClockPixelRatio = 0;
			int TResult = IO_XRayUSB.XRay_GetParametersExtApi(this.mDeviceHandle(), IO_XRayUSB.X_FILTER_DETECTION_ADDRESS, out TXFilterDetection);
			if (TResult == 0)
			{
				TResult = IO_XRayUSB.XRay_GetParametersExtApi(this.mDeviceHandle(), IO_XRayUSB.CLOCK_PIXEL_TO_DETX_RATIO_ADDRESS, out TClockPixelRatio);
			}
			if (TResult != 0)
			{
				this.mShowDriverError("Advanced parameters read", TResult);
				return;
			}
			AdvancedParameters TAdvancedDlg = new AdvancedParameters();
			TAdvancedDlg.numericUpDownXFilterDetection.Value = TXFilterDetection;
			TAdvancedDlg.numericUpDownClockPixelRatio.Value = TClockPixelRatio;
			if (DialogResult.OK == TAdvancedDlg.ShowDialog(this))
			{
				TResult = IO_XRayUSB.XRay_SetParametersExtApi(this.mDeviceHandle(), IO_XRayUSB.X_FILTER_DETECTION_ADDRESS, (int)TAdvancedDlg.numericUpDownXFilterDetection.Value);
				if (TResult == 0)
				{
					TResult = IO_XRayUSB.XRay_SetParametersExtApi(this.mDeviceHandle(), IO_XRayUSB.CLOCK_PIXEL_TO_DETX_RATIO_ADDRESS, (int)TAdvancedDlg.numericUpDownClockPixelRatio.Value);
				}
				if (TResult != 0)
				{
					this.mShowDriverError("Advanced parameters write", TResult);
				}
			}
			TAdvancedDlg.Dispose();
		}

		private void logToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Log TLogDlg = new Log(this.m_strLogFolderName, this.m_strLogFileName, this.m_bLogTrunc, this.m_bLogLimitMaxFileSize, this.m_nLogMaxFileSize, this.m_bLogEnable, this.m_bLogCreated);
			if (DialogResult.OK == TLogDlg.ShowDialog(this))
			{
				// The dialog starts from the current enable state and returns the chosen action;
				// the folder, name and size settings are updated in place through ref.
				bool TLogEnable = this.m_bLogEnable;
				tLogAction TAction = tLogAction.ACTION_UNDEFINE;
				TLogDlg.GetLogInfo(ref this.m_strLogFolderName, ref this.m_strLogFileName, ref this.m_bLogTrunc, ref this.m_bLogLimitMaxFileSize, ref this.m_nLogMaxFileSize, ref TLogEnable, ref TAction);
				int TResult = 0;
				switch (TAction)
				{
				case tLogAction.ACTION_CREATE:
					// The log path is folder and file name joined with a backslash; a successful
					// create also counts as enabled, and the log settings are saved whatever the
					// result.
					TResult = IO_XRayUSB.XRay_CreateLogFileApi(this.m_strLogFolderName + "\\" + this.m_strLogFileName, this.m_bLogTrunc ? 1 : 0, this.m_bLogLimitMaxFileSize ? 1 : 0, this.m_nLogMaxFileSize);
					this.m_bLogCreated = (TResult == 0);
					this.m_bLogEnable = (TResult == 0);
					RegistryKey registrySubKey = Application.UserAppDataRegistry.CreateSubKey("Parameters");
					registrySubKey.SetValue("LogFolder", this.m_strLogFolderName);
					registrySubKey.SetValue("LogFileName", this.m_strLogFileName);
					registrySubKey.SetValue("LogTrunc", this.m_bLogTrunc ? "1" : "0");
					registrySubKey.SetValue("LogLimitMaxFileSize", this.m_bLogLimitMaxFileSize ? "1" : "0");
					registrySubKey.SetValue("LogMaxFileSize", this.m_nLogMaxFileSize.ToString());
					registrySubKey.Close();
					break;
				case tLogAction.ACTION_ENABLE_DISABLE:
					TResult = IO_XRayUSB.XRay_ActivateLogApi(TLogEnable ? 1 : 0);
					if (TResult == 0)
					{
						// The enable state changes only when the driver accepts it.
						this.m_bLogEnable = TLogEnable;
					}
					break;
				case tLogAction.ACTION_CLOSE:
					// Closing clears both flags even when the driver reports an error.
					TResult = IO_XRayUSB.XRay_CloseLogFileApi();
					this.m_bLogCreated = false;
					this.m_bLogEnable = false;
					break;
				}
				if (TResult != 0)
				{
					this.mShowDriverError("Log", TResult);
				}
			}
			TLogDlg.Dispose();
		}

		/// <summary>
		/// Replaces the 16-bit image buffer with pSize bytes; the picture is then built from it.
		/// </summary>
		private unsafe void mSetImageBuffer(int pSize, int pWidth, int pHeight, int pBitDepth)
		{
			// Memory from AllocHGlobal is not cleared, so callers fill the whole buffer right
			// after; TreatImage then reads the size, dimensions and depth set here.
			Marshal.FreeHGlobal(new IntPtr(NativeGlobals.g_pusPixelsForUsb));
			NativeGlobals.g_pusPixelsForUsb = (ushort*)Marshal.AllocHGlobal(pSize);
			this.vImageFileSize = pSize;
			this.aImageWidth = pWidth;
			this.aImageHeight = pHeight;
			this.aImageBitDepth = pBitDepth;
		}

		/// <summary>
		/// Loads a bitmap file, keeps its red channel as 16-bit levels in the image buffer and
		/// shows the file as loaded; with processing active the picture is then rebuilt from the
		/// buffer.
		/// </summary>
		private unsafe void tsmiOpenImage_Click(object sender, EventArgs e)
		{
			if (DialogResult.OK == this.ofdOpenDialog.ShowDialog(this))
			{
				Bitmap TBitmap = new Bitmap(this.ofdOpenDialog.FileName);
				// Two bytes per pixel: a 640 x 480 bitmap gives a 614,400-byte buffer, marked
				// 16-bit.
				this.mSetImageBuffer(TBitmap.Width * TBitmap.Height * 2, TBitmap.Width, TBitmap.Height, 16);
				for (int TY = 0; TY < TBitmap.Height; TY++)
				{
					for (int TX = 0; TX < TBitmap.Width; TX++)
					{
						// Red 128 is stored as 32896; when TreatImage later shows it, the 16-bit
						// level is shifted down to 12 bits (2056) and then to 8 bits, giving 128
						// again.
						NativeGlobals.g_pusPixelsForUsb[TY * TBitmap.Width + TX] = this.mGrayColorToGrayScale(TBitmap.GetPixel(TX, TY).R);
					}
				}
				this.aImage = TBitmap;
				this.pctbxPicture.Image = this.aImage;
				this.mEnablePictureRelatedMenuItem(true);
				if (this.tsmiActivateProcessingToolStripMenuItem.Checked)
				{
					this.TreatImage();
				}
			}
		}

		/// <summary>
		/// Raw files carry no size, so the open sensor's width and height decide it: a 1500 x 1000
		/// sensor accepts 3,000,000 bytes as a full image or 750,000 bytes as a binned one, and any
		/// other size is refused.
		/// </summary>
		private unsafe void openRawFileToolStripMenuItem_Click(object sender, EventArgs e)
		{
			IO_XRayUSB.XRay_SENSOR_INFO TInfo = new IO_XRayUSB.XRay_SENSOR_INFO();
			if (!this.aDeviceOpened || IO_XRayUSB.XRay_GetSensorInfoApi(this.mDeviceHandle(), out TInfo) != 0)
			{
				Form1.mShowError("A sensor must be open to know the raw image size");
				return;
			}
			OpenFileDialog TOpenDlg = new OpenFileDialog();
			TOpenDlg.Filter = "XRay raw Files|*.raw|All Files|*.*";
			if (DialogResult.OK == TOpenDlg.ShowDialog(this))
			{
				byte[] TBytes = File.ReadAllBytes(TOpenDlg.FileName);
				int TWidth = TInfo.usWidth;
				int THeight = TInfo.usHeight;
				// The binned size is tested first; with odd sensor sides the halves are rounded
				// down.
				if (TBytes.Length == (TWidth / 2) * (THeight / 2) * 2)
				{
					TWidth /= 2;
					THeight /= 2;
				}
				else if (TBytes.Length != TWidth * THeight * 2)
				{
					Form1.mShowError("The file size does not match the sensor image size");
					return;
				}
				// Raw files are taken as 12-bit, the depth of acquired images.
				this.mSetImageBuffer(TBytes.Length, TWidth, THeight, 12);
				Marshal.Copy(TBytes, 0, new IntPtr(NativeGlobals.g_pusPixelsForUsb), TBytes.Length);
				this.TreatImage();
				this.mEnablePictureRelatedMenuItem(true);
			}
		}

		/// <summary>
		/// FilterIndex is 1-based, so the second filter entry saves TIFF and the first saves BMP.
		/// </summary>
		private void tsmiSaveImage_Click(object sender, EventArgs e)
		{
			if (DialogResult.OK == this.sfdSaveDialog.ShowDialog(this))
			{
				this.pctbxPicture.Image.Save(this.sfdSaveDialog.FileName, this.sfdSaveDialog.FilterIndex == 2 ? ImageFormat.Tiff : ImageFormat.Bmp);
			}
		}

		private void DisplayProcessingDlgImageSize()
		{
			this.m_pDlgProcessing.textBoxImageSize.Text = this.aImageWidth + " x " + this.aImageHeight;
		}

		/// <summary>
		/// Shows the image buffer, run through the processing plug-in while Activate Processing is
		/// checked. The plug-in works at the image's bit depth, and the picture shows the 12-bit
		/// levels that CreateBitmapFromImage maps.
		/// </summary>
		private unsafe void TreatImage()
		{
			// Nothing to show until an image has been loaded or acquired.
			if (this.vImageFileSize <= 0 || NativeGlobals.g_pusPixelsForUsb == null)
			{
				return;
			}
			// Keeps the size shown in the processing dialog in step with the current image.
			if (this.m_pDlgProcessing != null)
			{
				this.DisplayProcessingDlgImageSize();
			}
			ushort* TPixels = NativeGlobals.g_pusPixelsForUsb;
			this.toolStripStatusProcessing.Text = "Processing off";
			if (this.tsmiActivateProcessingToolStripMenuItem.Checked && NativeGlobals.g_ProcessingFunction != null)
			{
				// The previous processed image is freed here and the new one kept, so
				// m_pusProcessingImage holds the image on screen when processing succeeded.
				Marshal.FreeHGlobal(new IntPtr(this.m_pusProcessingImage));
				this.m_pusProcessingImage = (ushort*)Marshal.AllocHGlobal(this.vImageFileSize);
				// One bit per processing step, from FFC = 1 to preview = 128; for example
				// histogram and inversion on gives 4 | 64 = 68.
				int TFlags = (this.m_bFfc ? 1 : 0) | (this.m_bDirectXremoval ? 2 : 0) | (this.m_bHistogram ? 4 : 0) | (this.m_bSharpness ? 8 : 0) | (this.m_bContrast ? 16 : 0) | (this.m_bDisplayEnhancement ? 32 : 0) | (this.m_bInversion ? 64 : 0) | (this.m_bPreview ? 128 : 0);
				// The eleven parameters go to the plug-in in this fixed order, on the stack for
				// the length of the call.
				double* TParams = stackalloc double[11];
				TParams[0] = this.m_dNoiseThresholdCorrection;
				TParams[1] = this.m_dHistoStretchLowerTreshold;
				TParams[2] = this.m_dHistoStretchUpperTreshold;
				TParams[3] = this.m_dSharpnessStrength;
				TParams[4] = this.m_dSharpnessLowPassFilterStrength;
				TParams[5] = this.m_dContrastEqualizationStrength;
				TParams[6] = this.m_dContrastWindowsSize;
				TParams[7] = this.m_dContrastSaturation;
				TParams[8] = this.m_dDisplayEnhancementCurve;
				TParams[9] = this.m_dDisplayEnhancementTranslation;
				TParams[10] = this.m_dDisplayEnhancementSaturation;
				NativeGlobals.ProcessingFunction TFunction = (NativeGlobals.ProcessingFunction)Marshal.GetDelegateForFunctionPointer(new IntPtr(NativeGlobals.g_ProcessingFunction), typeof(NativeGlobals.ProcessingFunction));
				// The plug-in reads the source buffer and writes a result of the same size; a
				// non-zero result leaves the unprocessed pixels to be shown and puts the code in
				// the status bar.
				int TResult = TFunction(NativeGlobals.g_pusPixelsForUsb, this.m_pusProcessingImage, this.aImageWidth, this.aImageHeight, this.aImageBitDepth, TFlags, TParams);
				if (TResult == 0)
				{
					TPixels = this.m_pusProcessingImage;
					this.toolStripStatusProcessing.Text = "Processing on";
				}
				else
				{
					this.toolStripStatusProcessing.Text = "Processing : " + Form1.mResultToString(TResult);
				}
			}
			ushort* TShown = TPixels;
			// Deeper images are scaled to 12 bits in a temporary copy so the buffer itself is
			// unchanged: 16-bit 65535 is shifted by 4 to 4095.
			if (this.aImageBitDepth > 12)
			{
				TShown = (ushort*)Marshal.AllocHGlobal(this.vImageFileSize);
				for (int TIndex = 0; TIndex < this.vImageFileSize / 2; TIndex++)
				{
					TShown[TIndex] = (ushort)(TPixels[TIndex] >> (this.aImageBitDepth - 12));
				}
			}
			this.CreateBitmapFromImage(TShown, (uint)this.aImageWidth, (uint)this.aImageHeight, (uint)this.vImageFileSize);
			if (TShown != TPixels)
			{
				Marshal.FreeHGlobal(new IntPtr(TShown));
			}
			this.pctbxPicture.Image = this.aImage;
		}

		/// <summary>
		/// CheckOnClick has already flipped Checked: checking registers the plug callback, keeping
		/// its delegate in gPlugCallbackHandle; unchecking unregisters that same delegate and frees
		/// the handle.
		/// </summary>
		private unsafe void tsmiShowUSBPluggedDevices_Click(object sender, EventArgs e)
		{
			int TResult;
			if (this.tsmiShowUSBPluggedDevices.Checked)
			{
				myCALLBACKDelegate TNotification = new myCALLBACKDelegate(Form1.CallBackNotification);
				Form1.gPlugCallbackHandle = GCHandle.Alloc(TNotification);
				TResult = IO_XRayUSB.XRay_RegisterCallBackPlugDeviceApi(TNotification);
			}
			else
			{
				TResult = IO_XRayUSB.XRay_UnregisterCallBackApi((MulticastDelegate)Form1.gPlugCallbackHandle.Target);
				Form1.gPlugCallbackHandle.Free();
			}
			if (TResult != 0)
			{
				this.mShowDriverError("Show USB plugged devices", TResult);
			}
		}

		/// <summary>
		/// Writes the 16-bit pixels to a 16-bit PGM file (its size in its header) and starts the
		/// external viewer with it.
		/// </summary>
		private unsafe void SendToExternalViewer(ushort* pusPixels)
		{
			// A temp file per window, named by its thread number, so two windows do not write the
			// same file; for example IntraOralUsbImage0.pgm.
			string TFileName = Path.Combine(Path.GetTempPath(), "IntraOralUsbImage" + (int)this.aThreadNb + ".pgm");
			using (FileStream TFileStream = new FileStream(TFileName, FileMode.Create))
			{
				// Binary PGM header: P5, the width and height of the drawn bitmap, and 4095 as the
				// top level, which makes each sample two bytes, most significant first.
				byte[] THeader = System.Text.Encoding.ASCII.GetBytes("P5\n" + this.aImage.Width + " " + this.aImage.Height + "\n4095\n");
				TFileStream.Write(THeader, 0, THeader.Length);
				for (int TIndex = 0; TIndex < this.aImage.Width * this.aImage.Height; TIndex++)
				{
					TFileStream.WriteByte((byte)(pusPixels[TIndex] >> 8));
					TFileStream.WriteByte((byte)pusPixels[TIndex]);
				}
			}
			try
			{
				// The path is quoted so a temp folder with spaces reaches the viewer as one
				// argument; a start failure is reported without stopping the program.
				Process.Start(new ProcessStartInfo(this.m_strExternalViewerPath, "\"" + TFileName + "\"") { UseShellExecute = false });
			}
			catch (Exception exception)
			{
				Form1.mShowError("External viewer \"" + this.m_strExternalViewerPath + "\": " + exception.Message);
			}
		}

		/// <summary>
		/// Sends each configuration line as one extended parameter write: the first field is the
		/// address and the second the value, so 0x1A = 200 writes 200 to address 26.
		/// </summary>
		private void mSendSensorConfig()
		{
			foreach (string TLine in this.m_ArrayStrSensorConfig)
			{
				// Spaces, tabs, equals signs, commas and semicolons all separate fields; blank
				// lines and lines with one field are skipped, and fields after the second are
				// ignored.
				string[] TFields = TLine.Split(new char[] { ' ', '\t', '=', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
				if (TFields.Length < 2)
				{
					continue;
				}
				int TResult = IO_XRayUSB.XRay_SetParametersExtApi(this.mDeviceHandle(), Form1.mParseNumber(TFields[0]), Form1.mParseNumber(TFields[1]));
				if (TResult != 0)
				{
					// A rejected line shows its own error and the remaining lines are still sent.
					this.mShowDriverError("Sensor configuration \"" + TLine + "\"", TResult);
				}
			}
		}

		/// <summary>
		/// 0x or 0X marks hexadecimal, so 0x1A and 0X1a both give 26; anything else is read as
		/// decimal, and text that is neither throws FormatException.
		/// </summary>
		private static int mParseNumber(string pText)
		{
			return pText.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Convert.ToInt32(pText.Substring(2), 16) : Convert.ToInt32(pText);
		}

		/// <summary>
		/// On OK the file is read once into memory; an enabled configuration with an empty or
		/// absent file is switched off, otherwise it is sent at once when a device is open and
		/// again on each later open.
		/// </summary>
		private void sensorConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SensorConfiguration TConfigDlg = new SensorConfiguration();
			TConfigDlg.checkBoxEnableSensorConfig.Checked = this.m_bEnableSensorConfig;
			TConfigDlg.textBoxSensorConfigFile.Text = this.m_strSensorConfigFilePath;
			if (DialogResult.OK == TConfigDlg.ShowDialog(this))
			{
				this.m_bEnableSensorConfig = TConfigDlg.checkBoxEnableSensorConfig.Checked;
				this.m_strSensorConfigFilePath = TConfigDlg.textBoxSensorConfigFile.Text;
				this.m_ArrayStrSensorConfig = File.Exists(this.m_strSensorConfigFilePath) ? File.ReadAllLines(this.m_strSensorConfigFilePath) : new string[0];
				if (this.m_bEnableSensorConfig && this.m_ArrayStrSensorConfig.Length == 0)
				{
					Form1.mShowError("The sensor configuration file \"" + this.m_strSensorConfigFilePath + "\" is empty or missing");
					this.m_bEnableSensorConfig = false;
				}
				else if (this.m_bEnableSensorConfig && this.aDeviceOpened)
				{
					this.mSendSensorConfig();
				}
			}
			TConfigDlg.Dispose();
		}

		/// <summary>
		/// On OK the series settings are saved to the registry and the series restarts: the
		/// saved-image counter and the forced re-arm are cleared.
		/// </summary>
		private void imagesAcquisitionToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ImagesAcquisition TAcquisitionDlg = new ImagesAcquisition();
			TAcquisitionDlg.checkBoxImagesAcquisition.Checked = this.m_bImagesAcquisition;
			// The dialog shows at least 1 image even if the stored count is lower.
			TAcquisitionDlg.numericUpDownNbImages.Value = Math.Max(1, this.m_nNbImagesToAquire);
			TAcquisitionDlg.textBoxImagesOutputFolder.Text = this.m_strImagesOutputFolder;
			TAcquisitionDlg.checkBoxGenerateFfc.Checked = this.m_bGenerateFfc;
			TAcquisitionDlg.textBoxFfcCalculatorPath.Text = this.m_strFfcCalulatorPath;
			TAcquisitionDlg.textBoxFfcFileName.Text = this.m_strFfcFileName;
			TAcquisitionDlg.textBoxFfcOutputFolder.Text = this.m_strFfcOutputFolder;
			TAcquisitionDlg.checkBoxStripeHpFilter.Checked = this.m_bStripeHpFilter;
			if (DialogResult.OK == TAcquisitionDlg.ShowDialog(this))
			{
				this.m_bImagesAcquisition = TAcquisitionDlg.checkBoxImagesAcquisition.Checked;
				this.m_nNbImagesToAquire = (int)TAcquisitionDlg.numericUpDownNbImages.Value;
				this.m_strImagesOutputFolder = TAcquisitionDlg.textBoxImagesOutputFolder.Text;
				this.m_bGenerateFfc = TAcquisitionDlg.checkBoxGenerateFfc.Checked;
				this.m_strFfcCalulatorPath = TAcquisitionDlg.textBoxFfcCalculatorPath.Text;
				this.m_strFfcFileName = TAcquisitionDlg.textBoxFfcFileName.Text;
				this.m_strFfcOutputFolder = TAcquisitionDlg.textBoxFfcOutputFolder.Text;
				this.m_bStripeHpFilter = TAcquisitionDlg.checkBoxStripeHpFilter.Checked;
				this.m_nNbAcquiredImages = 0;
				this.m_bImageAcqForceRearm = false;
				RegistryKey registrySubKey = Application.UserAppDataRegistry.CreateSubKey("Parameters");
				registrySubKey.SetValue("EnableImagesAcquisition", this.m_bImagesAcquisition ? "1" : "0");
				registrySubKey.SetValue("NbImagesToAquire", this.m_nNbImagesToAquire.ToString());
				registrySubKey.SetValue("ImagesOutputFolder", this.m_strImagesOutputFolder);
				registrySubKey.SetValue("GenerateFfc", this.m_bGenerateFfc ? "1" : "0");
				registrySubKey.SetValue("FfcCalulatorPath", this.m_strFfcCalulatorPath);
				registrySubKey.SetValue("FfcFileName", this.m_strFfcFileName);
				registrySubKey.SetValue("FfcOutputFolder", this.m_strFfcOutputFolder);
				registrySubKey.SetValue("StripeHpFilter", this.m_bStripeHpFilter ? "1" : "0");
				registrySubKey.Close();
			}
			TAcquisitionDlg.Dispose();
		}

		/// <summary>
		/// Saves the new image as a raw file of the images acquisition and asks for a re-arm until
		/// the number is reached; then starts the FFC calculator on those images when set.
		/// </summary>
		private unsafe void mSaveAcquiredImage()
		{
			// Copies the buffer to a numbered raw file in the output folder; a series of 3 writes
			// Image_0001.raw to Image_0003.raw, asking for a re-arm after the first two.
			this.m_nNbAcquiredImages++;
			byte[] TBytes = new byte[this.vImageFileSize];
			Marshal.Copy(new IntPtr(NativeGlobals.g_pusPixelsForUsb), TBytes, 0, this.vImageFileSize);
			File.WriteAllBytes(this.m_strImagesOutputFolder + "\\" + string.Format("Image_{0:D4}.raw", this.m_nNbAcquiredImages), TBytes);
			this.m_bImageAcqForceRearm = (this.m_nNbAcquiredImages < this.m_nNbImagesToAquire);
			if (this.m_bImageAcqForceRearm)
			{
				return;
			}
			// The counter resets here, so the next series writes over Image_0001.raw onward.
			this.m_nNbAcquiredImages = 0;
			if (this.m_bGenerateFfc)
			{
				// Calculator arguments: the quoted images folder, FFC file name and FFC output
				// folder, then 1 or 0 for the stripe filter and for binning.
				string TArguments = string.Format("\"{0}\" \"{1}\" \"{2}\" {3} {4}", this.m_strImagesOutputFolder, this.m_strFfcFileName, this.m_strFfcOutputFolder, this.m_bStripeHpFilter ? 1 : 0, this.m_bBinning ? 1 : 0);
				try
				{
					// WaitForExit holds the UI thread until the calculator ends, so the status
					// text reports completion; a start failure shows an error instead.
					Process.Start(new ProcessStartInfo(this.m_strFfcCalulatorPath, TArguments) { UseShellExecute = false }).WaitForExit();
					this.tsslDeviceStatus.Text = this.mDeviceName() + " : \"FFC generated\"";
				}
				catch (Exception exception)
				{
					Form1.mShowError("FFC calculator \"" + this.m_strFfcCalulatorPath + "\": " + exception.Message);
				}
			}
		}
	}
}
