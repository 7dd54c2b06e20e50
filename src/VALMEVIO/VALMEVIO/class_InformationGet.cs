/*
 * Static read-only queries about the machine: OS, hardware, memory, user and domain, drives and
 * network. They use WMI through System.Management, DriveInfo, Environment, the current Windows
 * identity, DNS and one HTTP download. Private helpers wrap WMI. obj_Win32_ManagementClass returns
 * a property of the first instance of a class, and thin typed wrappers cast or convert it.
 * str_Win32_ManagementObject reads one object bound by path and returns the string "-1" on error.
 * Every public property runs its query again on each read; nothing is cached. Most failures are
 * logged through class_Developer_LorviDor.Console_Write instead of thrown. The file also provides
 * ctrlA_GetAllControls, which the WinForms helper class uses to walk control trees.
 */
using System;
using System.IO;
using System.Management;
using System.Net.NetworkInformation;

namespace VALMEVIO
{
    public class class_InformationGet
    {
        /// <summary>
        /// Returns from inside the loop, so only the first instance counts; on a machine with
        /// several Win32_Processor instances, the later ones are ignored. No instances or any
        /// exception gives null, and exceptions are logged with the class and property names.
        /// </summary>
        static object obj_Win32_ManagementClass(string str_ManagementPath, string str_PropertyName)
        {
            try
            {
                using (ManagementClass MC = new ManagementClass(str_ManagementPath))
                using (ManagementObjectCollection MOC = MC.GetInstances())
                    foreach (ManagementObject MO in MOC)
                        return MO[str_PropertyName];
            }
            catch (Exception e)
                { class_Developer_LorviDor.Console_Write("# ERROR # str_Win32_ManagementClass" + "\r\n" + "str_ManagementPath : " + str_ManagementPath + "\r\n" + "str_PropertyName : " + str_PropertyName, e); }
            return null;
        }
        /// <summary>
        /// A null from the helper (error, no instance, or a null property) makes ToString throw
        /// NullReferenceException, so string properties built on this throw instead of returning
        /// null.
        /// </summary>
        static string str_Win32_ManagementClass(string str_ManagementPath, string str_PropertyName) => obj_Win32_ManagementClass(str_ManagementPath, str_PropertyName).ToString();
        /// <summary>
        /// The unboxing casts below require the WMI value to be boxed as exactly that type; a null
        /// result throws, and a value boxed as another numeric type throws InvalidCastException.
        /// A WMI datetime comes as a CIM string (yyyyMMddHHmmss.ffffff and the UTC offset in
        /// minutes, e.g. +540) and is read as local time.
        /// </summary>
        static System.UInt16 usht_Win32_ManagementClass(string str_ManagementPath, string str_PropertyName) => (System.UInt16)obj_Win32_ManagementClass(str_ManagementPath, str_PropertyName);
        static System.UInt32 uint_Win32_ManagementClass(string str_ManagementPath, string str_PropertyName) => (System.UInt32)obj_Win32_ManagementClass(str_ManagementPath, str_PropertyName);
        static System.UInt64 ulng_Win32_ManagementClass(string str_ManagementPath, string str_PropertyName) => (System.UInt64)obj_Win32_ManagementClass(str_ManagementPath, str_PropertyName);
        /// <summary>
        /// The first 21 characters are the clock time. The rest goes to int.Parse, which accepts
        /// the leading sign, so "+540" becomes a 540-minute (9-hour) offset. A null result makes
        /// Substring throw.
        /// </summary>
        static System.DateTime dtt_Win32_ManagementClass(string str_ManagementPath, string str_PropertyName)
        {
            string str_Cim = (string)obj_Win32_ManagementClass(str_ManagementPath, str_PropertyName);
            return new System.DateTimeOffset(System.DateTime.ParseExact(str_Cim.Substring(0, 21), "yyyyMMddHHmmss.ffffff", System.Globalization.CultureInfo.InvariantCulture),
                System.TimeSpan.FromMinutes(int.Parse(str_Cim.Substring(21)))).LocalDateTime;
        }
        /// <summary>
        /// A path such as Win32_LogicalDisk="C:" binds to a single instance. Any failure, such as a
        /// drive that does not exist or a null Value, is logged and returns the string "-1" rather
        /// than null.
        /// </summary>
        static string str_Win32_ManagementObject(string str_ManagementPath, string str_PropertyName)
        {
            try
            {
                using (ManagementObject MO = new ManagementObject(str_ManagementPath))
                    return MO.Properties[str_PropertyName].Value.ToString();
            }
            catch (Exception e)
                { class_Developer_LorviDor.Console_Write("# ERROR # str_Win32_ManagementObject" + "\r\n" + "str_ManagementPath : " + str_ManagementPath + "\r\n" + "str_PropertyName : " + str_PropertyName, e); }
            return "-1";
        }
        /// <summary>
        /// Copies the whole environment on each call; a missing key is logged and gives null.
        /// </summary>
        static string str_GetEnvironmentVariables(string str_Key)
        {
            System.Collections.IDictionary dictEnv = System.Environment.GetEnvironmentVariables();
            if (dictEnv[str_Key] != null) return dictEnv[str_Key].ToString();
            class_Developer_LorviDor.Console_Write(nameof(str_GetEnvironmentVariables) + " : null");
            return null;
        }
        /// <summary>
        /// Builds a new principal for the current identity on every read, as
        /// WindowsPrincipal_GetCurrent_Loacl does too.
        /// </summary>
        static System.Security.Principal.WindowsPrincipal p_winp_Get => new System.Security.Principal.WindowsPrincipal
            (System.Security.Principal.WindowsIdentity.GetCurrent());
        #region ■■■■■ GET ■■■■■
        /// <summary>
        /// Depth-first pre-order, with each control followed by all of its descendants: a panel P
        /// holding A and B, then a button C, gives [P, A, B, C]. ctrl_this itself is not included,
        /// and a control with no children gives an empty array.
        /// </summary>
        public static System.Windows.Forms.Control[] ctrlA_GetAllControls(System.Windows.Forms.Control ctrl_this)
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            foreach (System.Windows.Forms.Control ctrl in ctrl_this.Controls)
            {
                list.Add(ctrl);
                list.AddRange(ctrlA_GetAllControls(ctrl));
            }
            return (System.Windows.Forms.Control[])list.ToArray(typeof(System.Windows.Forms.Control));
        }
        public static bool p_bol_Network => NetworkInterface.GetIsNetworkAvailable();
        public static string p_str_Get_SystemDrive => str_Win32_ManagementClass("Win32_OperatingSystem", "SystemDrive");
        public static string p_str_Get_OS_WindowsDirectory => str_Win32_ManagementClass("Win32_OperatingSystem", "WindowsDirectory");
        /// <summary>
        /// Null or empty input gives null. The input is cut with Left(1) before the WMI path is
        /// built. The "-1" failure string goes through class_GalveVia_Aggregate.int_Parse, and any
        /// code other than 0 to 6 reaches the default label.
        /// </summary>
        public static string str_Get_Drive_Type(string str_Drive)
        {
            if (str_Drive == null || str_Drive == "") return null;
            str_Drive = str_Drive.Left(1);
            switch (class_GalveVia_Aggregate.int_Parse(str_Win32_ManagementObject($@"Win32_LogicalDisk=""{str_Drive}:""", "DriveType")))
            {
                case 1: return "ルートディレクトリ無し";
                case 2: return "リムーバブルストレージデバイス";
                case 3: return "固定ディスク";
                case 4: return "ネットワークドライブ";
                case 5: return "光ディスクドライブ";
                case 6: return "RAMディスク";
                case 0: return "不明";
                default: return "存在しないドライブ";
            }
        }
        /// <summary>
        /// Same input handling and path as str_Get_Drive_Type; this getter and the three below it
        /// return null for null or empty input and "-1" when WMI fails.
        /// </summary>
        public static string str_Get_Drive_VolumeName(string str_Drive)
        {
            if (str_Drive == null || str_Drive == "") return null;
            str_Drive = str_Drive.Left(1);
            return str_Win32_ManagementObject($@"Win32_LogicalDisk=""{str_Drive}:""", "VolumeName");
        }
        public static string str_Get_Drive_VolumeSerialNumber(string str_Drive)
        {
            if (str_Drive == null || str_Drive == "") return null;
            str_Drive = str_Drive.Left(1);
            return str_Win32_ManagementObject($@"Win32_LogicalDisk=""{str_Drive}:""", "VolumeSerialNumber");
        }
        public static string str_Get_Drive_FileSystem(string str_Drive)
        {
            if (str_Drive == null || str_Drive == "") return null;
            str_Drive = str_Drive.Left(1);
            return str_Win32_ManagementObject($@"Win32_LogicalDisk=""{str_Drive}:""", "FileSystem");
        }
        public static string str_Get_Drive_Description(string str_Drive)
        {
            if (str_Drive == null || str_Drive == "") return null;
            str_Drive = str_Drive.Left(1);
            return str_Win32_ManagementObject($@"Win32_LogicalDisk=""{str_Drive}:""", "Description");
        }
        /// <summary>
        /// Returns -1 for blank input or a drive that is not ready, such as an empty optical drive.
        /// IsNullOrWhiteSpace also rejects spaces here, while the sibling methods only reject null
        /// and "".
        /// </summary>
        public static long lng_Get_Drive_TotalSize(string str_Drive)
        {
            if (string.IsNullOrWhiteSpace(str_Drive)) return -1;
            str_Drive = str_Drive.Left(1);
            DriveInfo driveInfo = new DriveInfo(str_Drive);
            if (driveInfo.IsReady == false) return -1;
            return driveInfo.TotalSize;
        }
        public static long lng_Get_Drive_TotalFreeSpace(string str_Drive)
        {
            if (str_Drive == null || str_Drive == "") return -1;
            str_Drive = str_Drive.Left(1);
            DriveInfo driveInfo = new DriveInfo(str_Drive);
            if (driveInfo.IsReady == false) return -1;
            return driveInfo.TotalFreeSpace;
        }
        public static long lng_Get_Drive_AvailableFreeSpace(string str_Drive)
        {
            if (str_Drive == null || str_Drive == "") return -1;
            str_Drive = str_Drive.Left(1);
            DriveInfo driveInfo = new DriveInfo(str_Drive);
            if (driveInfo.IsReady == false) return -1;
            return driveInfo.AvailableFreeSpace;
        }
        /// <summary>
        /// Used space is the total size minus TotalFreeSpace (free space counting any per-user
        /// quota), and each part queries the drive again: 500 GB total with 120 GB free gives 380
        /// GB.
        /// </summary>
        public static long lng_Get_Drive_UsingSpace(string str_Drive)
        {
            if (str_Drive == null || str_Drive == "") return -1;
            str_Drive = str_Drive.Left(1);
            DriveInfo driveInfo = new DriveInfo(str_Drive);
            if (driveInfo.IsReady == false) return -1;
            return lng_Get_Drive_TotalSize(str_Drive) - lng_Get_Drive_TotalFreeSpace(str_Drive);
        }
        public static string p_str_Get_OS_Name => str_Win32_ManagementClass("Win32_OperatingSystem", "Caption");
        public static string p_str_Get_OS_Version => str_Win32_ManagementClass("Win32_OperatingSystem", "Version");
        public static string p_str_Get_OS_BuildNumber => str_Win32_ManagementClass("Win32_OperatingSystem", "BuildNumber");
        /// <summary>
        /// Reports the bitness of the operating system, not of the running process.
        /// </summary>
        public static int p_int_Get_OS_Bit
        {
            get
            {
                if (System.Environment.Is64BitOperatingSystem) return 64;
                return 32;
            }
        }
        public static System.DateTime p_dtt_Get_OS_InstallDate => dtt_Win32_ManagementClass("Win32_OperatingSystem", "InstallDate");
        public static System.DateTime p_dtt_Get_OS_LastBootUpTime => dtt_Win32_ManagementClass("Win32_OperatingSystem", "LastBootUpTime");
        public static string p_str_Get_OS_ProductID => str_Win32_ManagementClass("Win32_OperatingSystem", "SerialNumber");
        public static string p_str_Get_UUID => str_Win32_ManagementClass("Win32_ComputerSystemProduct", "UUID");
        public static string p_str_Get_PC_Manufacturer => str_Win32_ManagementClass("Win32_ComputerSystem", "Manufacturer");
        public static string p_str_Get_PC_Model => str_Win32_ManagementClass("Win32_ComputerSystem", "Model");
        public static string p_str_Get_PC_Identifyingnumber => str_Win32_ManagementClass("Win32_BIOS", "SerialNumber");
        public static string p_str_Get_CPU_Name => str_Win32_ManagementClass("Win32_Processor", "Name");
        /// <summary>
        /// The WMI UInt32 is unboxed, then widened to long.
        /// </summary>
        public static long p_lng_Get_CPU_Core => uint_Win32_ManagementClass("Win32_Processor", "NumberOfCores");
        public static long p_lng_Get_CPU_LogicalProcessors => uint_Win32_ManagementClass("Win32_Processor", "NumberOfLogicalProcessors");
        public static string p_str_Get_CPU_ProcessorId => str_Win32_ManagementClass("Win32_Processor", "ProcessorId");
        public static string p_str_Get_CPU_DeviceID => str_Win32_ManagementClass("Win32_Processor", "DeviceID");
        public static string p_str_Get_CPU_Caption => str_Win32_ManagementClass("Win32_Processor", "Caption");
        public static string p_str_Get_CPU_Description => str_Win32_ManagementClass("Win32_Processor", "Description");
        /// <summary>
        /// The UInt16 value is widened to int.
        /// </summary>
        public static int p_int_Get_CPU_Level => usht_Win32_ManagementClass("Win32_Processor", "Level");
        public static int p_int_Get_CPU_Family => usht_Win32_ManagementClass("Win32_Processor", "Family");
        public static string p_str_Get_CPU_SocketDesignation => str_Win32_ManagementClass("Win32_Processor", "SocketDesignation");
        public static long p_lng_Get_CPU_MaxClockSpeed => uint_Win32_ManagementClass("Win32_Processor", "MaxClockSpeed");
        public static long p_lng_Get_CPU_L2CacheSize => uint_Win32_ManagementClass("Win32_Processor", "L2CacheSize");
        public static long p_lng_Get_CPU_L3CacheSize => uint_Win32_ManagementClass("Win32_Processor", "L3CacheSize");
        /// <summary>
        /// The UInt64 value converts implicitly to decimal without loss.
        /// </summary>
        public static decimal p_dec_Get_Memory_TotalVisible => ulng_Win32_ManagementClass("Win32_OperatingSystem", "TotalVisibleMemorySize"); //物理メモリ合計サイズ
        public static decimal p_dec_Get_Memory_FreePhysical => ulng_Win32_ManagementClass("Win32_OperatingSystem", "FreePhysicalMemory");//物理メモリ使用可能サイズ
        public static decimal p_dec_Get_Memory_TotalVirtual => ulng_Win32_ManagementClass("Win32_OperatingSystem", "TotalVirtualMemorySize");
        public static decimal p_dec_Get_Memory_FreeSpaceInPagingFiles => ulng_Win32_ManagementClass("Win32_OperatingSystem", "FreeSpaceInPagingFiles");
        public static decimal p_dec_Get_Memory_SizeStoredInPagingFiles => ulng_Win32_ManagementClass("Win32_OperatingSystem", "SizeStoredInPagingFiles");
        public static decimal p_dec_Get_Memory_TotalSwapSpaceSize => ulng_Win32_ManagementClass("Win32_OperatingSystem", "TotalSwapSpaceSize");
        public static string p_str_Get_ComputerName_NetBIOSName => System.Environment.MachineName;
        public static string p_str_Get_LocalHostName_DNSName => System.Net.Dns.GetHostName(); // DNS名 　　　                             'Network名
        /// <summary>
        /// Resolves the name "localhost" through DNS and returns the host name that comes back.
        /// </summary>
        public static string p_str_Get_LocalHostFullName => System.Net.Dns.GetHostEntry("localhost").HostName;
        public static string p_str_Get_UserName => System.Environment.UserName;
        static System.Security.Principal.WindowsPrincipal WindowsPrincipal_GetCurrent_Loacl() => new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent());
        public static string p_str_Get_Win_UserName => WindowsPrincipal_GetCurrent_Loacl().Identity.Name;
        /// <summary>
        /// Despite the str prefix, this property and the two below it return bool role checks
        /// against the current Windows identity.
        /// </summary>
        public static bool p_str_Get_Win_Administrators => WindowsPrincipal_GetCurrent_Loacl().IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
        public static bool p_str_Get_Win_Users => WindowsPrincipal_GetCurrent_Loacl().IsInRole(System.Security.Principal.WindowsBuiltInRole.User);
        public static bool p_str_Get_Win_Guest => WindowsPrincipal_GetCurrent_Loacl().IsInRole(System.Security.Principal.WindowsBuiltInRole.Guest);
        public static string p_str_Get_UserDomainDNS => str_GetEnvironmentVariables("USERDNSDOMAIN");
        public static string p_str_Get_UserDomainName => str_GetEnvironmentVariables("USERDOMAIN");
        public static string p_str_Get_UserDomainLoginServer() => str_GetEnvironmentVariables("LOGONSERVER");
        /// <summary>
        /// The entry is disposed after each read; a missing FullName value still throws on
        /// Value.ToString().
        /// </summary>
        public static string p_str_Get_UserFullName { get { using (var de = new System.DirectoryServices.DirectoryEntry("WinNT://" + p_str_Get_UserDomainName + "/" + p_str_Get_UserName)) return de.Properties["FullName"]?.Value.ToString(); } }
        public static string p_str_Get_UserHomePath => str_GetEnvironmentVariables("HOMEPATH");
        public static string p_str_Get_CommandPath => str_GetEnvironmentVariables("ComSpec");
        /// <summary>
        /// Each property creates a new class_NetworkInformation, so reading several of them repeats
        /// its work, and the values may come from separate snapshots.
        /// </summary>
        public static string p_str_Get_Network_Name => new class_NetworkInformation().str_Name;
        public static string p_str_Get_Network_Description => new class_NetworkInformation().str_Description;
        public static string p_str_Get_Network_Type => new class_NetworkInformation().str_Type;
        public static string p_str_Get_Network_MACaddress => new class_NetworkInformation().str_MACaddress;
        public static long p_lng_Get_Network_Speed => new class_NetworkInformation().lng_Speed;
        public static long p_lng_Get_Network_Recv => new class_NetworkInformation().lng_BytesRecv;
        public static long p_lng_Get_Network_Send => new class_NetworkInformation().lng_BytesSend;
        /// <summary>
        /// Downloads a page from a fixed HTTP address and returns the first dotted-quad match. A
        /// failed download, or a page with no match (where indexing [0] throws), is logged and
        /// gives null.
        /// </summary>
        public static string p_str_Get_WAN_IP
        {
            get
            {
                try
                {
                    string str_IpAddress = new System.Net.WebClient().DownloadString("http://checkip.dyndns.org/");
                    //IP取得できたみたい⇒"<html><head><title>Current IP Check</title></head><body>Current IP Address: XXX.XXX.XXX.XXX</body></html>"↓
                    return new System.Text.RegularExpressions.Regex(@"\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}").Matches(str_IpAddress)[0].ToString();
                }
                catch (Exception e) {class_Developer_LorviDor.Console_Write("str_Get_WAN_IP",e);}
                return null;
            }
        }
        /// <summary>
        /// If the WAN lookup gave null, GetHostEntry throws, and the catch below turns that into
        /// null.
        /// </summary>
        public static string str_Get_WAN_IP_HostName => str_nslookup_IP_HostName(p_str_Get_WAN_IP);
        /// <summary>
        /// Performs a reverse lookup for an IP string; for a host name it returns the name DNS
        /// resolves to. Any failure is logged and returns null.
        /// </summary>
        public static string str_nslookup_IP_HostName(string str_IP)
        {
            try { return System.Net.Dns.GetHostEntry(str_IP).HostName; }
            catch (Exception e) { class_Developer_LorviDor.Console_Write(nameof(str_nslookup_IP_HostName), e); }
            return null;
        }

        /// <summary>
        /// Keeps IPv4 and IPv6 entries in DNS order and drops every other address family.
        /// </summary>
        public static string[] strA_Get_HostName_IP_ALL(string str_HostName)
        {
            System.Net.IPAddress[] IPs = System.Net.Dns.GetHostEntry(str_HostName).AddressList;
            System.Collections.Generic.List<string> GenericList = new System.Collections.Generic.List<string>();
            foreach (System.Net.IPAddress IP in IPs)
                if (IP.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork || IP.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                    GenericList.Add(IP.ToString());
            return GenericList.ToArray();
        }
        /// <summary>
        /// Same lookup, keeping IPv4 only; the IPv6 method below filters the same way for
        /// InterNetworkV6.
        /// </summary>
        public static string[] strA_Get_HostName_IPv4(string str_HostName)
        {
            System.Net.IPAddress[] strIPAddressList = System.Net.Dns.GetHostEntry(str_HostName).AddressList;
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            for (int i = 0; i < strIPAddressList.Length; i++)
                if (strIPAddressList[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    list.Add(strIPAddressList[i].ToString());
            return (string[])list.ToArray(typeof(string));
        }
        public static string[] strA_Get_HostName_IPv6(string str_HostName)
        {
            System.Net.IPAddress[] strIPAddressList = System.Net.Dns.GetHostEntry(str_HostName).AddressList;
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            for (int i = 0; i < strIPAddressList.Length; i++)
                if (strIPAddressList[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                    list.Add(strIPAddressList[i].ToString());
            return (string[])list.ToArray(typeof(string));
        }

        /// <summary>
        /// These localhost helpers resolve the name "localhost", whereas str_Get_Local_IPv4
        /// resolves the machine's own host name.
        /// </summary>
        public static string[] strA_Get_Local_IP_ALL => strA_Get_HostName_IP_ALL("localhost");

        /// <summary>
        /// Returns the first IPv4 address of the machine's host name, or null when it has none.
        /// </summary>
        public static string str_Get_Local_IPv4
        {
            get
            {
                foreach (System.Net.IPAddress IP in System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName()).AddressList)
                    if (IP.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        return IP.ToString();
                return null;
            }
        }
        public static string[] strA_Get_Local_IPv4() => strA_Get_HostName_IPv4("localhost");
        public static string[] strA_Get_Local_IPv6() => strA_Get_HostName_IPv6("localhost");
        public static string p_str_LoginName => p_winp_Get.Identity.Name; //'Windows Login name (ユーザー名はタスクマネージャを参考に選定)
        public static bool p_bol_Admin => p_winp_Get.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator); //'administrator権限
        public static bool p_bol_User => p_winp_Get.IsInRole(System.Security.Principal.WindowsBuiltInRole.User); //'User権限
        #endregion ■■■■■ GET ■■■■■
    }
}
