-- Cloud database of the product (named JalleLioCloud): users, run log, audited-write log, and the company certificates.
-- Create it with the SQL Server stand-in: --init JalleLioCloud=schema/cloud.sql (or run it on SQL Server in an empty database).

-- contract users: class_JalleLio looks up censno by user_company_code and the other way round
CREATE TABLE [dbo].[m_user](
	[censno] [nvarchar](7) NOT NULL,
	[user_company_code] [nvarchar](12) NOT NULL,
	[user_company_name] [nvarchar](100) NULL,
	[created] [datetime] NOT NULL CONSTRAINT [DF_m_user_created] DEFAULT (getdate()),
 CONSTRAINT [PK_m_user] PRIMARY KEY CLUSTERED ([censno] ASC)
) ON [PRIMARY]
GO
-- certificates of each company, read by fn_Cert_Azure_To_Local into KEYMANAGE and 証明書M: cert_type as 証明書M.証明書タイプ
-- (0 = own key pair, a .p12 whose passphrase is stored in the str_Encryption_S form of 証明書M.パスフレーズ; 1 = partner, a .der)
CREATE TABLE [dbo].[m_cert](
	[cert_id] [bigint] IDENTITY(1,1) NOT NULL,
	[censno] [nvarchar](7) NOT NULL,
	[company_code] [nvarchar](12) NOT NULL,
	[cert_type] [smallint] NOT NULL,
	[company_name] [nvarchar](100) NULL,
	[mail_address] [nvarchar](256) NULL,
	[serial_number] [nvarchar](64) NOT NULL,
	[passphrase] [nvarchar](256) NULL,
	[valid_from] [datetime] NULL,
	[valid_to] [datetime] NULL,
	[file_name] [nvarchar](260) NULL,
	[cert_data] [image] NOT NULL,
	[created] [datetime] NOT NULL CONSTRAINT [DF_m_cert_created] DEFAULT (getdate()),
 CONSTRAINT [PK_m_cert] PRIMARY KEY CLUSTERED ([cert_id] ASC)
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]
GO
-- one program run (class_t_run_log); global_ip fills the last two columns
CREATE TABLE [dbo].[t_run_log](
	[run_log_id] [bigint] IDENTITY(1,1) NOT NULL,
	[censno] [nvarchar](7) NULL,
	[start_time] [datetime] NULL,
	[end_time] [datetime] NULL,
	[execute_assembly] [nvarchar](256) NULL,
	[jallelio_version] [nvarchar](32) NULL,
	[assembly_version] [nvarchar](32) NULL,
	[uuid] [nvarchar](64) NULL,
	[os_name] [nvarchar](256) NULL,
	[os_bit] [nvarchar](16) NULL,
	[cpu_name] [nvarchar](256) NULL,
	[total_visible_memory] [bigint] NULL,
	[total_virtual_memory] [bigint] NULL,
	[computer_name] [nvarchar](64) NULL,
	[pc_maker] [nvarchar](256) NULL,
	[pc_model] [nvarchar](256) NULL,
	[pc_identifyingnumber] [nvarchar](256) NULL,
	[local_ip] [nvarchar](64) NULL,
	[mac_address] [nvarchar](64) NULL,
	[ethernet_speed] [bigint] NULL,
	[global_ip] [nvarchar](64) NULL,
	[global_ip_host_name] [nvarchar](256) NULL,
 CONSTRAINT [PK_t_run_log] PRIMARY KEY CLUSTERED ([run_log_id] ASC)
) ON [PRIMARY]
GO
-- audited writes (class_JalleLio_Cloud_SQL/_Tran): one t_db_log row per insert/update/delete, one value row per column
CREATE TABLE [dbo].[t_db_log](
	[db_log_id] [bigint] IDENTITY(1,1) NOT NULL,
	[created] [datetime] NOT NULL CONSTRAINT [DF_t_db_log_created] DEFAULT (getdate()),
	[updated_by] [nvarchar](256) NULL,
	[instruction] [nvarchar](16) NULL,
	[table_name] [nvarchar](128) NULL,
 CONSTRAINT [PK_t_db_log] PRIMARY KEY CLUSTERED ([db_log_id] ASC)
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[t_db_pk_log](
	[db_pk_log_id] [bigint] IDENTITY(1,1) NOT NULL,
	[db_log_id] [bigint] NOT NULL,
	[column_name] [nvarchar](128) NULL,
	[pk_value] [nvarchar](4000) NULL,
 CONSTRAINT [PK_t_db_pk_log] PRIMARY KEY CLUSTERED ([db_pk_log_id] ASC)
) ON [PRIMARY]
GO
CREATE TABLE [dbo].[t_db_ntext_log](
	[db_ntext_log_id] [bigint] IDENTITY(1,1) NOT NULL,
	[db_log_id] [bigint] NOT NULL,
	[column_name] [nvarchar](128) NULL,
	[ntext_value] [ntext] NULL,
 CONSTRAINT [PK_t_db_ntext_log] PRIMARY KEY CLUSTERED ([db_ntext_log_id] ASC)
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]
GO
CREATE TABLE [dbo].[t_db_image_log](
	[db_image_log_id] [bigint] IDENTITY(1,1) NOT NULL,
	[db_log_id] [bigint] NOT NULL,
	[column_name] [nvarchar](128) NULL,
	[image_value] [image] NULL,
 CONSTRAINT [PK_t_db_image_log] PRIMARY KEY CLUSTERED ([db_image_log_id] ASC)
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]
GO
