-- インストールイメージのローカルDBの内容: 自社 (証明書 KEYMANAGE\4A4C000000000001.p12、PIN OwnPin1234)、担当者 1 (パスワード tanto1)、
-- 取引先 (証明書 KEYMANAGE\3230303032363833.der)。パスワード類は CCCom (str_Encryption_S) で暗号化した形。メールはこの機械の SMTP/POP3。
INSERT INTO [dbo].[自社M] ([表示Ｎｏ], [自社ＣＤ], [自社名], [自社代表者氏名], [証明書MID], [自社証明書標準企業ＣＤ], [自社メールアドレス], [自社証明書メールアドレス], [受信サーバー], [受信ポート], [送信サーバー], [送信ポート], [メールアカウント], [メールパスワード], [POP_BEFORE_SMTP], [SMTP認証], [SMTPユーザID], [SMTPパスワード])
VALUES (1, N'1', N'JalleLioテスト建設', N'テスト 代表', 0, N'222205000004', N'jallelio@localhost', N'jallelio@localhost', N'127.0.0.1', 1110, N'127.0.0.1', 2525, N'jallelio', N'aYotw7mewiwV', N'0', N'1', N'jallelio', N'aYotw7mewiwV')
GO
INSERT INTO [dbo].[自社担当者M] ([自社担当者MID], [自社ＣＤ], [自社決裁者名], [自社担当者名], [担当者パスワード], [自社担当部署名])
VALUES (1, N'1', N'テスト 決裁', N'テスト 担当', N'4w8FM7', N'工事部')
GO
INSERT INTO [dbo].[他社M] ([表示Ｎｏ], [CensNo], [他社ＣＤ], [他社証明書標準企業ＣＤ], [他社名], [証明書MID], [他社メールアドレス], [他社証明書メールアドレス], [会社一覧表示フラグ])
VALUES (1, N'', N'1', N'117330000000', N'テスト取引先', 1, N'asp@webcon-cinet.jp', N'asp@webcon-cinet.jp', N'1')
GO
INSERT INTO [dbo].[証明書M] ([表示Ｎｏ], [証明書MID], [証明書タイプ], [パスフレーズ], [証明書発行機関], [所有者], [証明書フィンガプリント], [シリアルナンバー], [開始有効期限], [終了有効期限], [備考])
VALUES (0, 0, 0, N'dvBsxYUYSS', N'E=jallelio@localhost, CN=JalleLio Test Kensetsu, OU=CompanyCode-222205000004, OU=CPN-JLTEST, O=JalleLio Test Kensetsu, C=JP', N'E=jallelio@localhost, CN=JalleLio Test Kensetsu, OU=CompanyCode-222205000004, OU=CPN-JLTEST, O=JalleLio Test Kensetsu, C=JP', N'9254DD5C4A84D9FAFCB5F77392A296E977F6EA4B', N'4A4C000000000001', N'2026/12/13 17:08:18', N'2046/12/08 17:08:18', N'RSA')
GO
INSERT INTO [dbo].[証明書M] ([表示Ｎｏ], [証明書MID], [証明書タイプ], [パスフレーズ], [証明書発行機関], [所有者], [証明書フィンガプリント], [シリアルナンバー], [開始有効期限], [終了有効期限], [備考])
VALUES (1, 1, 1, NULL, N'E=asp@webcon-cinet.jp, CN=Test Partner CI-NET, OU=CompanyCode-117330000000, OU=CPN-PARTNER, O=Test Partner, C=JP', N'E=asp@webcon-cinet.jp, CN=Test Partner CI-NET, OU=CompanyCode-117330000000, OU=CPN-PARTNER, O=Test Partner, C=JP', N'4356FF90DDCB51E1A03DA5689257EDFDF8144A90', N'3230303032363833', N'2026/12/13 17:08:18', N'2046/12/08 17:08:18', N'RSA')
GO
UPDATE [dbo].[ID管理] SET [IDカウンタ] = 1 WHERE [テーブル名称] = N'証明書Ｍ'
GO
INSERT INTO [dbo].[許可工事業種Ｍ] ([表示Ｎｏ], [許可工事業種ＭＩＤ], [許可業種コード], [データ項目名], [許可業種名称]) VALUES (1, 1, N'0001', N'土木', N'土木工事業')
GO
