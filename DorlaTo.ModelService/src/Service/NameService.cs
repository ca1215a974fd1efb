/*
 * Builds a page-thumbnail path in the project's thumbs directory from the project name, the page
 * number and the current time to the second.
 */
using System;
using DorlaTo.ICore.Bus;
using DorlaTo.ICore.ITeach;
using DorlaTo.Model.TeachModel;

namespace DorlaTo.ModelService.Service
{
    public partial class NameService : INameService
    {
        public string GeneratePageThumbPath(ProjectModel project,PageModel page)
        {
            string result = string.Format("{0}\\{1}_{2}_{3}.png", project.ThumbsDir, project.Name, page.PageNumber, DateTime.Now.ToString("yyyyMMddHHmmss"));
            return result;
        }
    }
}
