/*
 * Supplies a fixed title and a list of paragraphs to an IDataSource consumer. The paragraphs are
 * ParagraphInfo items in an ArrayList, and each holds parallel ShowObject and ShowObjectType lists
 * read by the same index. Indices at or past the end return empty defaults instead of throwing,
 * but an unset list makes every paragraph accessor throw through the DataSource getter.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Tools;
namespace ZENLEREX.Client.Pre
{
    public class Pre_WordOutPutSource : IDataSource
    {

        public ArrayList DataSource
        {
            get
            {
                // Every accessor reads through this getter, so all of them throw this exception
                // while _DataSource is null; DataIsNull lets callers test first.
                if (DataIsNull()) throw new Exception("数据源不能为空");
                return _DataSource;
            }
            set
            {
                _DataSource = value;
            }
        }
        public int GetParagraphCount()
        {
            return DataSource.Count;
        }
        public string GetTitle()
        {
            return "决策支持";
        }
        public string GetParagraphTitle(int index)
        {
            if (index >= DataSource.Count)
                return "";
            else
            {
                // The cast requires every element of the list to be a ParagraphInfo.
                ParagraphInfo item = (ParagraphInfo)DataSource[index];
                return item.Caption;
            }
        }

        public int GetParagraphOutputObjectCount(int ParagraphIndex)
        {
            if (ParagraphIndex >= DataSource.Count)
                return 0;
            else
            {
                ParagraphInfo item = (ParagraphInfo)DataSource[ParagraphIndex];
                return item.ShowObject.Count;
            }
        }

        public object GetParagrapOutputObject(int ParagraphIndex, int OutputObjectIndex)
        {
            if (ParagraphIndex >= DataSource.Count)
            {
                return null;
            }
            else
            {
                ParagraphInfo item = (ParagraphInfo)DataSource[ParagraphIndex];
                if (OutputObjectIndex >= item.ShowObject.Count)
                {
                    return null;
                }
                else
                {
                    return item.ShowObject[OutputObjectIndex];
                }
            }
        }

        public Tools.ShowObjectType GetParagrapOutputObjectType(int ParagraphIndex, int OutputObjectIndex)
        {
            if (ParagraphIndex >= DataSource.Count)
            {
                return ShowObjectType.Text;
            }
            else
            {
                ParagraphInfo item = (ParagraphInfo)DataSource[ParagraphIndex];
                if (OutputObjectIndex >= item.ShowObject.Count)
                {
                    return ShowObjectType.Text;
                }
                else
                {
                    // The bound check uses ShowObject.Count, so ShowObjectType needs at least as
                    // many entries, and each entry is unboxed to ShowObjectType for the same
                    // position.
                    return (ShowObjectType)item.ShowObjectType[OutputObjectIndex];
                }
            }
        }

        public bool DataIsNull()
        {
            if (this._DataSource == null)
                return true;
            else
                return false;
        }

        //数据源
        public ArrayList _DataSource = null;
    }


    //纯PARAGRAPH类
    public class ParagraphInfo
    {
        /// <summary>
        /// Both lists start empty, so a new paragraph reports zero output objects rather than
        /// failing on null.
        /// </summary>
        public ParagraphInfo()
        {
            ShowObject = new ArrayList();
            ShowObjectType = new ArrayList();
        }

        public string FlagCode
        {
            get { return _FlagCode; }
            set { _FlagCode = value; }
        }
        public string Caption
        {
            get { return _Caption; }
            set { _Caption = value; }
        }
        private string _FlagCode = string.Empty;
        private string _Caption = string.Empty;

        //需要显示的数据
        public ArrayList ShowObject = null;
        //需要显示的数据类型
        public ArrayList ShowObjectType = null;

    }


    /// <summary>
    /// 段落内容显示数据
    /// </summary>
    public enum ParagraphShow
    {
        /// <summary>
        /// ShowAll's value 3 equals ShowChart | ShowTable, that is 1 | 2.
        /// </summary>
        ShowNone = 0,
        ShowChart = 1,
        ShowTable = 2,
        ShowAll = 3,
    }
}
