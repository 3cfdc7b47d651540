/*
 * Report content that OutputControl reads: paragraphs indexed from zero, each holding objects
 * whose type tells how to cast them.
 */
namespace ZENLEREX.Tools
{
	/// <summary>
	/// 报告输出的数据源：标题、段落和段落中依次显示的对象
	/// </summary>
	public interface IDataSource
	{
		string GetTitle();
		int GetParagraphCount();
		string GetParagraphTitle(int index);
		int GetParagraphOutputObjectCount(int ParagraphIndex);
		object GetParagrapOutputObject(int ParagraphIndex, int OutputObjectIndex);
		ShowObjectType GetParagrapOutputObjectType(int ParagraphIndex, int OutputObjectIndex);
	}
}
