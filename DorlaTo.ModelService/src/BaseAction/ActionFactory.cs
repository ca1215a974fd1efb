/*
 * Maps a numeric resource category to the action object that handles it; the string overload
 * parses the text and delegates to the long overload.
 */
using DorlaTo.Common.Global;
using DorlaTo.ModelService.TeachAction;

namespace DorlaTo.ModelService.BaseAction
{
	/// <summary>
	/// 资源类别
	///1、教辅（教师用书,CoursewareInfo）
	///2、学案（导学案,ExerciseCoursewareInfo）
	///3、导学案文件包（CoursewareInfo）
	///24、教辅作业(课件作业，ExerciseCoursewareInfo)
	///28、资源作业(电子活动，ExerciseCoursewareInfo)
	///1000、项目(ExcResType、projectModelId、exres_id)
	///1001、学习单元(ExcResType、projectModelId、exres_id)
	/// </summary>
	public class ActionFactory
	{
		public static CommidityAction CreateCommidityAction(string type)
		{
			// long.Parse throws on null, empty or non-numeric text instead of returning null.
			return CreateCommidityAction(long.Parse(type));
		}

		public static CommidityAction CreateCommidityAction(long type)
		{
			switch (type)
			{
				case 1: return new TeachmatlAction();
				case 2: return new MbookAction();
				case 3: return new ExcresourceAction();
				case 24: return new TeachassAction();
				case 1000: return new ProjectModelAction();
				// Categories that have no case here, such as 28 and 1001 from the summary, return
				// null, so callers must check the result.
				default: return null;
			}
		}
	}
}
