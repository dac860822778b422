using Microsoft.VisualBasic.ApplicationServices;
using System;
using System.Reflection.Emit;
using System.Security.Cryptography;

namespace App
{
    /// <summary>
    /// システム管理のEntity
    /// </summary>
    public class VSystemEntity
    {
        /// <summary>
        /// 自動日締め有無
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_AUTO_DAYCLOSE")]
        public int SysAutoDayclose { get; set; }

        /// <summary>
        /// 自動日締め時間
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_AUTO_DAYCLOSE_TM")]
        public string SysAutoDaycloseTm { get; set; }

        /// <summary>
        /// 自動再起動有無
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_AUTO_REBOOT")]
        public int SysAutoReboot { get; set; }

        /// <summary>
        /// 自動再起動時間
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_AUTO_REBOOT_TM")]
        public string SysAutoRebootTm { get; set; }

        /// <summary>
        /// 自動再起動周期
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_AUTO_REBOOT_CY")]
        public int SysAutoRebootCy { get; set; }

        /// <summary>
        /// 自動再起動曜日
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_AUTO_REBOOT_WDAY")]
        public int SysAutoRebootWday { get; set; }

        /// <summary>
        /// 自動再起動日付
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_AUTO_REBOOT_DATE")]
        public int SysAutoRebootDate { get; set; }

        /// <summary>
        /// ダンプ保存先
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_DUMP_SAVE_PATH")]
        public string SysDumpSavePath { get; set; }

        /// <summary>
        /// ダンプ保存日数
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_DUMP_SAVE_DAYS")]
        public int SysDumpSaveDays { get; set; }

        /// <summary>
        /// Wis実績ファイル保存日数
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_RESULT_SAVE_DAYS")]
        public int SysResultSaveDays { get; set; }

        /// <summary>
        /// パスワード
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_PASSWORD")]
        public string SysPassword { get; set; }

        /// <summary>
        /// 日締め要求フラグ
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_DAYCLOSE_REQ")]
        public int SysDaycloseReq { get; set; }

        /// <summary>
        /// 再起動要求フラグ
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_REBOOT_REQ")]
        public int SysRebootReq { get; set; }

        /// <summary>
        /// 次回日締め時間
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_NEXT_DAYCLOSE_TM")]
        public DateTime? SysNextDaycloseTm { get; set; }

        /// <summary>
        /// 次回再起動時間
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_NEXT_REBOOT_TM")]
        public DateTime? SysNextRebootTm { get; set; }

        /// <summary>
        /// 再読込周期
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_RELOAD_CY")]
        public int SysReloadCy { get; set; }

        /// <summary>
        /// 終了確認周期
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_CLOSE_CY")]
        public int SysCloseCy { get; set; }

        /// <summary>
        /// 実績送信周期
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SEND_CYCLE")]
        public int SysSendCycle { get; set; }

        /// <summary>
        /// パスワード有効日数
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_PASS_EXP_DAYS")]
        public int SysPassExpDays { get; set; }

        /// <summary>
        /// 出荷未確定時
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SHIP_UNCONFI")]
        public int SysShipUncofi { get; set; }

        /// <summary>
        /// RB仕上確認時
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_FIXED_SHIP")]
        public int SysFixedShip { get; set; }

        /// <summary>
        /// 仕分けコードファイル保存フォルダ
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SORT_CD_SAVE_FOLDER")]
        public string SysSortCdSaveFolder { get; set; }

        /// <summary>
        /// 仕分けコード取得先
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SORT_CD_URL")]
        public string SysSortCdUrl { get; set; }

        /// <summary>
        /// SSM AWSプロファイル名
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SSM_PROFILE")]
        public string SysSsmProfile { get; set; }

        /// <summary>
        /// SSM ターゲットID
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SSM_TARGET_ID")]
        public string SysSsmTargetId { get; set; }

        /// <summary>
        /// SSM リモートポート
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SSM_REMOTE_PORT")]
        public int SysSsmRemotePort { get; set; }

        /// <summary>
        /// SSM ローカルポート
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SSM_LOCAL_PORT")]
        public int SysSsmLocalPort { get; set; }

        /// <summary>
        /// 仕分けコードファイル読取フォルダ
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SORT_CD_READ_FOLDER")]
        public string SysSortCdReadFolder { get; set; }

        /// <summary>
        /// 仕分けコードファイル保留フォルダ
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SORT_CD_KEEP_FOLDER")]
        public string SysSortCdKeepFolder { get; set; }

        /// <summary>
        /// 仕分けコードファイルバックアップフォルダ
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SORT_CD_BACKUP_FOLDER")]
        public string SysSortCdBackupFolder { get; set; }

        /// <summary>
        /// 保存日数
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SAVE_DAYS")]
        public string SysSaveDays { get; set; }

        /// <summary>
        /// 取込日時設定
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_READ_TIME")]
        public string SysReadTime { get; set; }

        /// <summary>
        /// 安全係数
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SAFETY_FACTOR")]
        public string SysSafetyFactor { get; set; }

        /// <summary>
        /// メール送信：SMTP
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SEND_SERVER")]
        public string SysSendServer { get; set; }

        /// <summary>
        /// メール送信：ポート
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SEND_PORT_NO")]
        public int SysSendPortNo { get; set; }

        /// <summary>
        /// メール送信：ID
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SEND_USER_ID")]
        public string SysSendUserId { get; set; }

        /// <summary>
        /// メール送信：パスワード
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SEND_PASS_WD")]
        public string SysSendPassWd { get; set; }

        /// <summary>
        /// メール送信：発信者 名前
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SEND_FROM_NAME")]
        public string SysSendFromName { get; set; }

        /// <summary>
        /// メール送信：発信者 メールアドレス
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SEND_FROM_ADDRESS")]
        public string SysSendFromAddress { get; set; }

        /// <summary>
        /// メール送信：宛先 名前
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SEND_DEST_NAME")]
        public string SysSendDestName { get; set; }

        /// <summary>
        /// メール送信：宛先 メールアドレス
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SEND_DEST_ADDRESS")]
        public string SysSendDestAddress { get; set; }

        /// <summary>
        /// メール送信：件名
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SEND_SUBJECT")]
        public string SysSendSubject { get; set; }

        /// <summary>
        /// メール送信：本文
        /// </summary>
        [Attributes.Section("SYS")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SYS_SEND_BODY")]
        public string SysSendBody { get; set; }

        /// <summary>
        /// 送り状印字実績送信方法：送り状ソフト
        /// </summary>
        [Attributes.Section("YM")]
        [System.ComponentModel.DataAnnotations.Schema.Column("YM_SEND_METHOD")]
        public int YmSendMethod { get; set; }

        /// <summary>
        /// 送り状印字実績送信ファイル名：送り状ソフト
        /// </summary>
        [Attributes.Section("YM")]
        [System.ComponentModel.DataAnnotations.Schema.Column("YM_SEND_FILE_NM")]
        public string YmSendFileNm { get; set; }

        /// <summary>
        /// 送り状印字実績フォルダ：送り状ソフト
        /// </summary>
        [Attributes.Section("YM")]
        [System.ComponentModel.DataAnnotations.Schema.Column("YM_SEND_FOLDER")]
        public string YmSendFolder { get; set; }

        /// <summary>
        /// 送り状印字実績保存フォルダ：送り状ソフト
        /// </summary>
        [Attributes.Section("YM")]
        [System.ComponentModel.DataAnnotations.Schema.Column("YM_SAVE_FOLDER")]
        public string YmSaveFolder { get; set; }

        /// <summary>
        /// 送り状印字実績営業店コード：送り状ソフト
        /// </summary>
        [Attributes.Section("YM")]
        [System.ComponentModel.DataAnnotations.Schema.Column("YM_START_CD")]
        public string YmStartCd { get; set; }

        /// <summary>
        /// 送り状印字実績担当者コード：送り状ソフト
        /// </summary>
        [Attributes.Section("YM")]
        [System.ComponentModel.DataAnnotations.Schema.Column("YM_CONTACT")]
        public string YmContact { get; set; }

        /// <summary>
        /// 送り状印字実績請求先コード：送り状ソフト
        /// </summary>
        [Attributes.Section("YM")]
        [System.ComponentModel.DataAnnotations.Schema.Column("YM_BILL_CD")]
        public string YmBillCd { get; set; }

        /// <summary>
        /// 送り状印字実績 メール送信：発信者 名前
        /// </summary>
        [Attributes.Section("YM")]
        [System.ComponentModel.DataAnnotations.Schema.Column("YM_SEND_FROM_NAME")]
        public string YmSendFromName { get; set; }

        /// <summary>
        /// 送り状印字実績 メール送信：発信者 メールアドレス
        /// </summary>
        [Attributes.Section("YM")]
        [System.ComponentModel.DataAnnotations.Schema.Column("YM_SEND_FROM_ADDRESS")]
        public string YmSendFromAddress { get; set; }

        /// <summary>
        /// 送り状印字実績 メール送信：宛先 名前
        /// </summary>
        [Attributes.Section("YM")]
        [System.ComponentModel.DataAnnotations.Schema.Column("YM_SEND_DEST_NAME")]
        public string YmSendDestName { get; set; }

        /// <summary>
        /// 送り状印字実績 メール送信：宛先 メールアドレス
        /// </summary>
        [Attributes.Section("YM")]
        [System.ComponentModel.DataAnnotations.Schema.Column("YM_SEND_DEST_ADDRESS")]
        public string YmSendDestAddress { get; set; }

        /// <summary>
        /// 送り状印字実績 メール送信：宛先 CC
        /// </summary>
        [Attributes.Section("YM")]
        [System.ComponentModel.DataAnnotations.Schema.Column("YM_SEND_DEST_CC")]
        public string YmSendDestCc { get; set; }

        /// <summary>
        /// 送り状印字実績件名：送り状ソフト
        /// </summary>
        [Attributes.Section("YM")]
        [System.ComponentModel.DataAnnotations.Schema.Column("YM_SEND_SUBJECT")]
        public string YmSendSubject { get; set; }

        /// <summary>
        /// 送り状印字実績本文：送り状ソフト
        /// </summary>
        [Attributes.Section("YM")]
        [System.ComponentModel.DataAnnotations.Schema.Column("YM_SEND_BODY")]
        public string YmSendBody { get; set; }

        /// <summary>
        /// 送り状印字実績送信方法：Jプレラ
        /// </summary>
        [Attributes.Section("JP")]
        [System.ComponentModel.DataAnnotations.Schema.Column("JP_SEND_METHOD")]
        public int JpSendMethod { get; set; }

        /// <summary>
        /// 送り状印字実績送信ファイル名：Jプレラ
        /// </summary>
        [Attributes.Section("JP")]
        [System.ComponentModel.DataAnnotations.Schema.Column("JP_SEND_FILE_NM")]
        public string JpSendFileNm { get; set; }

        /// <summary>
        /// 送り状印字実績フォルダ：Jプレラ
        /// </summary>
        [Attributes.Section("JP")]
        [System.ComponentModel.DataAnnotations.Schema.Column("JP_SEND_FOLDER")]
        public string JpSendFolder { get; set; }

        /// <summary>
        /// 送り状印字実績保存フォルダ：Jプレラ
        /// </summary>
        [Attributes.Section("JP")]
        [System.ComponentModel.DataAnnotations.Schema.Column("JP_SAVE_FOLDER")]
        public string JpSaveFolder { get; set; }

        /// <summary>
        /// 送り状印字実績事業所コード：Jプレラ
        /// </summary>
        [Attributes.Section("JP")]
        [System.ComponentModel.DataAnnotations.Schema.Column("JP_BIZ_CARD_CD")]
        public string JpBizCardCd { get; set; }

        /// <summary>
        /// 送り状印字実績荷受センター名：Jプレラ
        /// </summary>
        [Attributes.Section("JP")]
        [System.ComponentModel.DataAnnotations.Schema.Column("JP_RECP_SHOP_NM")]
        public string JpRecpShopNm { get; set; }

        /// <summary>
        /// 送り状印字実績 メール送信：発信者 名前
        /// </summary>
        [Attributes.Section("JP")]
        [System.ComponentModel.DataAnnotations.Schema.Column("JP_SEND_FROM_NAME")]
        public string JpSendFromName { get; set; }

        /// <summary>
        /// 送り状印字実績 メール送信：発信者 メールアドレス
        /// </summary>
        [Attributes.Section("JP")]
        [System.ComponentModel.DataAnnotations.Schema.Column("JP_SEND_FROM_ADDRESS")]
        public string JpSendFromAddress { get; set; }

        /// <summary>
        /// 送り状印字実績 メール送信：宛先 CC
        /// </summary>
        [Attributes.Section("JP")]
        [System.ComponentModel.DataAnnotations.Schema.Column("JP_SEND_DEST_CC")]
        public string JpSendDestCc { get; set; }

        /// <summary>
        /// 送り状印字実績 メール送信：宛先 名前
        /// </summary>
        [Attributes.Section("JP")]
        [System.ComponentModel.DataAnnotations.Schema.Column("JP_SEND_DEST_NAME")]
        public string JpSendDestName { get; set; }

        /// <summary>
        /// 送り状印字実績 メール送信：宛先 メールアドレス
        /// </summary>
        [Attributes.Section("JP")]
        [System.ComponentModel.DataAnnotations.Schema.Column("JP_SEND_DEST_ADDRESS")]
        public string JpSendDestAddress { get; set; }

        /// <summary>
        /// 送り状印字実績件名：Jプレラ
        /// </summary>
        [Attributes.Section("JP")]
        [System.ComponentModel.DataAnnotations.Schema.Column("JP_SEND_SUBJECT")]
        public string JpSendSubject { get; set; }

        /// <summary>
        /// 送り状印字実績本文：Jプレラ
        /// </summary>
        [Attributes.Section("JP")]
        [System.ComponentModel.DataAnnotations.Schema.Column("JP_SEND_BODY")]
        public string JpSendBody { get; set; }

        /// <summary>
        /// 送り状印字実績送信方法：送り状SB
        /// </summary>
        [Attributes.Section("SB")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SB_SEND_METHOD")]
        public int SbSendMethod { get; set; }

        /// <summary>
        /// 送り状印字実績送信ファイル名：送り状SB
        /// </summary>
        [Attributes.Section("SB")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SB_SEND_FILE_NM")]
        public string SbSendFileNm { get; set; }

        /// <summary>
        /// 送り状印字実績フォルダ：送り状SB
        /// </summary>
        [Attributes.Section("SB")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SB_SEND_FOLDER")]
        public string SbSendFolder { get; set; }

        /// <summary>
        /// 送り状印字実績保存フォルダ：送り状SB
        /// </summary>
        [Attributes.Section("SB")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SB_SAVE_FOLDER")]
        public string SbSaveFolder { get; set; }

        /// <summary>
        /// 送り状印字実績請求先コード：送り状SB
        /// </summary>
        [Attributes.Section("SB")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SB_BILL_CD")]
        public string SbBillCd { get; set; }

        /// <summary>
        /// 送り状印字実績出荷エリアコード：送り状SB
        /// </summary>
        [Attributes.Section("SB")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SB_SHIP_AREA_CD")]
        public string SbShipAreaCd { get; set; }

        /// <summary>
        /// 送り状印字実績出荷エリア詳細コード：送り状SB
        /// </summary>
        [Attributes.Section("SB")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SB_SHIP_AREA_ADDR_CD")]
        public string SbShipAreaAddrCd { get; set; }

        /// <summary>
        /// 送り状印字実績 メール送信：発信者 名前
        /// </summary>
        [Attributes.Section("SB")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SB_SEND_FROM_NAME")]
        public string SbSendFromName { get; set; }

        /// <summary>
        /// 送り状印字実績 メール送信：発信者 メールアドレス
        /// </summary>
        [Attributes.Section("SB")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SB_SEND_FROM_ADDRESS")]
        public string SbSendFromAddress { get; set; }

        /// <summary>
        /// 送り状印字実績 メール送信：宛先 名前
        /// </summary>
        [Attributes.Section("SB")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SB_SEND_DEST_NAME")]
        public string SbSendDestName { get; set; }

        /// <summary>
        /// 送り状印字実績 メール送信：宛先 メールアドレス
        /// </summary>
        [Attributes.Section("SB")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SB_SEND_DEST_ADDRESS")]
        public string SbSendDestAddress { get; set; }

        /// <summary>
        /// 送り状印字実績 メール送信：宛先 CC
        /// </summary>
        [Attributes.Section("SB")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SB_SEND_DEST_CC")]
        public string SbSendDestCc { get; set; }

        /// <summary>
        /// 送り状印字実績件名：送り状SB
        /// </summary>
        [Attributes.Section("SB")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SB_SEND_SUBJECT")]
        public string SbSendSubject { get; set; }

        /// <summary>
        /// 送り状印字実績本文：送り状SB
        /// </summary>
        [Attributes.Section("SB")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SB_SEND_BODY")]
        public string SbSendBody { get; set; }

        /// <summary>
        /// 送り状印字実績送信方法：WS-SEINO
        /// </summary>
        [Attributes.Section("SN")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SN_SEND_METHOD")]
        public int SnSendMethod { get; set; }

        /// <summary>
        /// 送り状印字実績送信ファイル名：WS-SEINO
        /// </summary>
        [Attributes.Section("SN")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SN_SEND_FILE_NM")]
        public string SnSendFileNm { get; set; }

        /// <summary>
        /// 送り状印字実績フォルダ：WS-SEINO
        /// </summary>
        [Attributes.Section("SN")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SN_SEND_FOLDER")]
        public string SnSendFolder { get; set; }

        /// <summary>
        /// 送り状印字実績保存フォルダ：WS-SEINO
        /// </summary>
        [Attributes.Section("SN")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SN_SAVE_FOLDER")]
        public string SnSaveFolder { get; set; }

        /// <summary>
        /// 送り状印字実績受取センター名：WS-SEINO
        /// </summary>
        [Attributes.Section("SN")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SN_RECP_SHOP_NM")]
        public string SnRecpShopNm { get; set; }

        /// <summary>
        /// 送り状印字実績受取センター電話番号：WS-SEINO
        /// </summary>
        [Attributes.Section("SN")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SN_RECP_SHOP_TEL")]
        public string SnRecpShopTel { get; set; }

        /// <summary>
        /// 送り状印字実績引受センター名：WS-SEINO
        /// </summary>
        [Attributes.Section("SN")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SN_DELV_SHOP_NM")]
        public string SnDelvShopNm { get; set; }

        /// <summary>
        /// 送り状印字実績引受センター電話番号：WS-SEINO
        /// </summary>
        [Attributes.Section("SN")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SN_DELV_SHOP_TEL")]
        public string SnDelvShopTel { get; set; }

        /// <summary>
        /// 送り状印字実績始業地コード：WS-SEINO
        /// </summary>
        [Attributes.Section("SN")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SN_START_CD")]
        public string SnStartCd { get; set; }

        /// <summary>
        /// 送り状印字実績荷送人コード：WS-SEINO
        /// </summary>
        [Attributes.Section("SN")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SN_NINUSHI_CD")]
        public string SnNinushiCd { get; set; }

        /// <summary>
        /// 送り状印字実績 メール送信：発信者 名前
        /// </summary>
        [Attributes.Section("SN")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SN_SEND_FROM_NAME")]
        public string SnSendFromName { get; set; }

        /// <summary>
        /// 送り状印字実績 メール送信：発信者 メールアドレス
        /// </summary>
        [Attributes.Section("SN")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SN_SEND_FROM_ADDRESS")]
        public string SnSendFromAddress { get; set; }

        /// <summary>
        /// 送り状印字実績 メール送信：宛先 CC
        /// </summary>
        [Attributes.Section("SN")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SN_SEND_DEST_CC")]
        public string SnSendDestCc { get; set; }

        /// <summary>
        /// 送り状印字実績 メール送信：宛先 名前
        /// </summary>
        [Attributes.Section("SN")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SN_SEND_DEST_NAME")]
        public string SnSendDestName { get; set; }

        /// <summary>
        /// 送り状印字実績 メール送信：宛先 メールアドレス
        /// </summary>
        [Attributes.Section("SN")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SN_SEND_DEST_ADDRESS")]
        public string SnSendDestAddress { get; set; }

        /// <summary>
        /// 送り状印字実績件名：WS-SEINO
        /// </summary>
        [Attributes.Section("SN")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SN_SEND_SUBJECT")]
        public string SnSendSubject { get; set; }

        /// <summary>
        /// 送り状印字実績本文：WS-SEINO
        /// </summary>
        [Attributes.Section("SN")]
        [System.ComponentModel.DataAnnotations.Schema.Column("SN_SEND_BODY")]
        public string SnSendBody { get; set; }

        /// <summary>
        /// API接続：サーバURL
        /// </summary>
        [Attributes.Section("API")]
        [System.ComponentModel.DataAnnotations.Schema.Column("API_SERVER")]
        public string ApiServer { get; set; }

        /// <summary>
        /// API接続：認証URL
        /// </summary>
        [Attributes.Section("API")]
        [System.ComponentModel.DataAnnotations.Schema.Column("API_AUTH")]
        public string ApiAuth { get; set; }

        /// <summary>
        /// API接続：認証ID
        /// </summary>
        [Attributes.Section("API")]
        [System.ComponentModel.DataAnnotations.Schema.Column("API_AUTH_UID")]
        public string ApiAuthUid { get; set; }

        /// <summary>
        /// API接続：認証パスワード
        /// </summary>
        [Attributes.Section("API")]
        [System.ComponentModel.DataAnnotations.Schema.Column("API_AUTH_PWD")]
        public string ApiAuthPwd { get; set; }

        /// <summary>
        /// API接続：付与タイプ
        /// </summary>
        [Attributes.Section("API")]
        [System.ComponentModel.DataAnnotations.Schema.Column("API_AUTH_GRANT")]
        public string ApiAuthGrant { get; set; }

        /// <summary>
        /// API接続：スコープ
        /// </summary>
        [Attributes.Section("API")]
        [System.ComponentModel.DataAnnotations.Schema.Column("API_AUTH_SCOPE")]
        public string ApiAuthScope { get; set; }

        /// <summary>
        /// API接続：指示データ取得API
        /// </summary>
        [Attributes.Section("API")]
        [System.ComponentModel.DataAnnotations.Schema.Column("API_GET_ORDER")]
        public string ApiGetOrder { get; set; }

        /// <summary>
        /// API接続：受領データ送信API
        /// </summary>
        [Attributes.Section("API")]
        [System.ComponentModel.DataAnnotations.Schema.Column("API_PUT_ORDER")]
        public string ApiPutOrder { get; set; }

        /// <summary>
        /// API接続：アクセストークン
        /// </summary>
        [Attributes.Section("API")]
        [System.ComponentModel.DataAnnotations.Schema.Column("API_ACCESS_TOKEN")]
        public string ApiAccessToken { get; set; }

        /// <summary>
        /// API接続：配送システムクライアントコード
        /// </summary>
        [Attributes.Section("API")]
        [System.ComponentModel.DataAnnotations.Schema.Column("API_DELIVERY_CLIENT_CODE")]
        public string ApiDeliveryClientCode { get; set; }

    }
}
