using System;
using System.Windows.Forms;

namespace ValdaLor
{
////実行ログクラス
public class RunLogEntry
{
    //プロパティ
    //実行ログＩＤ
    public long lng_run_log_id { get; set; }

    //証明書会社番号
    public string str_censno { get; set; }

    //処理開始日時
    public DateTime dtt_start_time { get; set; }

    //処理終了日時
    public DateTime dtt_end_time { get; set; }

    //実行アセンブリ
    public string str_execute_assembly { get; set; }

    //JalleLioバージョン
    public string str_jallelio_version { get; set; }

    //アセンブリバージョン
    public string str_assembly_version { get; set; }

    //UUID
    public string str_uuid { get; set; }

    //OSの名前
    public string str_os_name { get; set; }

    //OSビット数
    public string str_os_bit { get; set; }

    //CPU名
    public string str_cpu_name { get; set; }

    //物理メモリの総量
    public long lng_total_visible_memory { get; set; }

    //総仮想メモリの量
    public long lng_total_virtual_memory { get; set; }

    //コンピューター名
    public string str_computer_name { get; set; }

    //コンピュータのベンダー
    public string str_pc_maker { get; set; }

    //コンピュータのモデル名
    public string str_pc_model { get; set; }

    //コンピュータの識別番号
    public string str_pc_identifyingnumber { get; set; }

    //クライアントローカルIP
    public string str_local_ip { get; set; }

    //MACアドレス
    public string str_mac_address { get; set; }

    //ネットワークのスピード
    public long lng_ethernet_speed { get; set; }

    //グローバルIP
    public string str_global_ip { get; set; }

    //グローバルIPホスト名
    public string str_global_ip_host_name { get; set; }

    //コンストラクタ
    public RunLogEntry()
    {
    }
}
}
