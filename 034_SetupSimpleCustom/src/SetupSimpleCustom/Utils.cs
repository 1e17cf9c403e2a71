namespace SetupSimpleCustom
{
    /// <summary>
    /// Processステータス
    /// </summary>
    public enum ProcessStatuses
    {
        /// <summary>
        /// 初期値
        /// </summary>
        None = 0,
        /// <summary>
        /// 「処理が開始する」という意味
        /// </summary>
        Begin,
        /// <summary>
        /// 「処理が終了する」という意味
        /// </summary>
        End
    }

    /// <summary>
    /// OperationTypeコード
    /// </summary>
    public enum OperationTypes
    {
        /// <summary>
        /// 初期値
        /// </summary>
        None = 0,
        /// <summary>
        /// インストール
        /// </summary>
        Install = 1,
        /// <summary>
        /// アンインストール
        /// </summary>
        Uninstall = 2,
        /// <summary>
        /// 修理
        /// </summary>
        Repair = 3,
        /// <summary>
        /// 高階層構成
        /// </summary>
        HasHighLevel
    }
}
