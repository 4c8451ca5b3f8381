/*
 * The parameter for the Validate view command: it names the area to check and receives the result,
 * which starts as true.
 */
namespace ViewMaker.Core
{
    public class ValidateViewCommandInfo
    {
        public ValidateViewCommandInfo()
        {
            IsValid = true;
        }
        /// <summary>
        /// バリデーションを実行するエリアの名称
        /// </summary>
        public string AreaName { get; set; }
        /// <summary>
        /// 結果を受け取るプロパティ
        /// </summary>
        public bool IsValid { get; set; }

    }
}
