namespace ValdaLor
{
    /// <summary>
    /// SYVOTRO_M_WRAPPER service_run の引数 (XML)
    /// </summary>
    public class class_ServiceRun_XmlArgs : VALMEVIO.class_XmlArgs
    {
        public string DisplayName { get; set; }
        public string ServiceName { get; set; }
    }

    /// <summary>
    /// SYVOTRO_M_WRAPPER global_ip の引数 (XML)
    /// </summary>
    public class class_GlobalIP_XmlArgs : VALMEVIO.class_XmlArgs
    {
        public long p_lng_run_log_id { get; set; }
    }
}
