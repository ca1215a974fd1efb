/*
 * Tests teaching projects through the business layer that Part2Env registers and through the DAO
 * actions of TeachActionFactory. NewProject builds a project with one node, one page, and a text
 * object and a picture object made from imported files. The tests save it, load it back, copy and
 * paste its objects, delete objects and pages, and export and import it with new ids. Save writes
 * the project, then each node, each page and each object, and ends with the project action writing
 * the DbData the factory collected. Loading uses a separate factory opened from the repository by
 * project id. The constructor loads all control type metadata before any object is created.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DorlaTo.BookPack.Dao;
using DorlaTo.ICore.Bus;
using DorlaTo.Model;
using DorlaTo.Model.Database;
using DorlaTo.Model.ResModel;
using DorlaTo.Model.TeachModel;
using DorlaTo.Model.TeachModel.Object;
using DorlaTo.ModelService;
using DorlaTo.ModelService.BaseAction;
using DorlaTo.ModelService.ResAction;
using DorlaTo.ModelService.Service;
using DorlaTo.ModelService.TeachAction;
using DorlaTo.ModelService.TeachAction.DaoAction;
using DorlaTo.Platform.Core.App;
using DorlaTo.Platform.Core.Service;
using WeifenLuo.WinFormsUI.Controls.ProgressBar;
using Xunit;

namespace SchoolBag.Tests.ModelService2
{
    /// <summary>Teaching projects: create, add objects, save and load through the DAO actions, copy, delete, export and import.</summary>
    public class TeachProjectTests
    {
        /// <summary>
        /// Records each progress call as a string, so Save can assert the exact sequence.
        /// </summary>
        class Progress : IProgress
        {
            public readonly List<string> Steps = new List<string>();
            public void EnterSubSection(int count) { Steps.Add("enter " + count); }
            public void SetDescription(string description) { Steps.Add(description); }
            public void SetPos(int pos) { Steps.Add("pos " + pos); }
            public void LeaveSubSection() { Steps.Add("leave"); }
        }

        readonly ITeachBus teachBus;

        public TeachProjectTests()
        {
            Part2Env.Init();
            teachBus = MyApp.Facade.BusLayer().TeachBus;
            ((TeachService)teachBus).TeachControlTypeFactory.LoadAllTeachControlTypeMetaData();
        }

        /// <summary>
        /// New row ids come from the database tools' key generator.
        /// </summary>
        static string Pid() => MyApp.Facade.DaoLayer().CreateDataBaseTools().GenerateEncKey();

        /// <summary>A new project on the shelf with one node, one page, and a text and a picture object made from imported files.</summary>
        ProjectModel NewProject(out PageModel page)
        {
            // The project goes through the action for its com_type, AddDB then ImportData, just as
            // the textbooks do in the other tests.
            var project = new ProjectAction().CreateProject();
            project.commidity.com_name = "古诗两首";
            project.DefaultFillModel = new FillModel { Fill = new fill { id = Pid() } };
            var action = ActionFactory.CreateCommidityAction(project.commidity.com_type);
            action.AddDB(project);
            action.ImportData(project);

            // The node and the page each get a fresh id and index 0. The page points to its node,
            // and the node points to the project.
            var node = new NodeModel { Index = 0, NodeName = "导入", ProjectModelValue = project };
            node.Teach_flow_node.id = Pid();
            project.FlowImpl.NodeList.Add(node);
            page = new PageModel { Index = 0, NodeModelValue = node, FillModel = new FillModel { Fill = new fill { id = Pid() } } };
            page.Teach_page.id = Pid();
            page.SetThumb(Path.Combine(project.ThumbsDir, "p0.png"));
            node.PageImpl.PageList.Add(page);

            string text = Path.Combine(Part2Env.Root, "poem.rtf"), picture = Path.Combine(Part2Env.Root, "moon.png");
            File.WriteAllText(text, "{\\rtf1 静夜思}");
            File.WriteAllBytes(picture, new byte[] { 1, 2, 3 });
            // The resources are filed under the node's id and name and page 0. The import test
            // later finds them by chapter_id equal to the node id.
            var param = new ResourceParam { BookModel = project, ChapterId = node.NodeId, ChapterName = node.NodeName, PageIndex = 0 };
            List<ResourceBase> resources = new ResourceService().CreateResources(new[] { text, picture }, param, null);

            // The type names text and picture choose the control types. TabIndex 1 and 2 fix the
            // order used when the objects are loaded back.
            var textObj = (TextObject)teachBus.CreateObjectModel("text", resources[0], page);
            textObj.Rtf = "{\\rtf1 床前明月光}";
            textObj.Location = new Point(10, 20);
            textObj.Size = new Size(300, 120);
            textObj.TabIndex = 1;
            var pictureObj = teachBus.CreateObjectModel("picture", resources[1], page);
            pictureObj.TabIndex = 2;
            page.Objects.Add(textObj);
            page.Objects.Add(pictureObj);
            return project;
        }

        static void Save(ProjectModel project, TeachActionFactory factory)
        {
            var progress = new Progress();
            factory.GetProjectDao.Save(project, progress);
            // Project save reports one sub-section of 2 with positions 0, 1 and 2. The list is
            // asserted here, before the node saves add to it.
            Assert.Equal(new[] { "enter 2", "保存工程数据...", "pos 0", "pos 1", "pos 2", "leave" }, progress.Steps);
            foreach (var node in project.FlowImpl.NodeList)
            {
                factory.GetFlowNodeDao.Save(node, progress);
                foreach (var page in node.PageImpl.PageList)
                {
                    factory.GetPageDao.Save(page);
                    foreach (var obj in page.Objects) factory.GetObjectBaseDao.Save(obj);
                }
            }
            // The project action writes the DbData that the DAO saves above gathered into the
            // factory.
            factory.GetProjectAction.Save(factory.DbData);
        }

        [Fact]
        public void Project_saved_through_the_dao_actions_loads_back_and_copies_its_objects()
        {
            PageModel page;
            var project = NewProject(out page);
            var factory = new TeachActionFactory { DbData = new DbDatasSerializer() };

            Save(project, factory);

            // Loading uses a new factory, whose DbData is opened from the repository by project
            // id.
            var loading = new TeachActionFactory { DbData = new DbDatasSerializerRepository().OpenProject(project.commidity.id) };
            var node = Assert.Single(loading.GetFlowNodeDao.Load(project));
            Assert.Equal("导入", node.NodeName);
            var loadedPage = Assert.Single(loading.GetPageDao.Load(node));
            Assert.Equal(page.FillModel.Fill.id, loadedPage.FillModel.Fill.id);
            // Sorting by TabIndex puts the text object first and the picture second.
            var objects = loading.GetObjectBaseDao.Load(loadedPage).OrderBy(o => o.TabIndex).ToList();
            Assert.Equal(2, objects.Count);
            var text = Assert.IsType<TextObject>(objects[0]);
            Assert.Equal("{\\rtf1 床前明月光}", text.Rtf);
            Assert.Equal(new Point(10, 20), text.Location);
            Assert.Equal(new Size(300, 120), text.Size);
            Assert.Equal("picture", objects[1].ObjTypeID);

            // Copy then Past gives new objects. Their resources have new ids, the files hold the
            // same content, and the objects stay on the same page.
            var copier = new CopyPastAction();
            var copied = new ObjCollection();
            copied.AddRange(page.Objects);
            copier.Copy(copied);
            var pasted = copier.Past();
            Assert.Equal(2, pasted.Count);
            Assert.NotEqual(page.Objects[0].ResourceModel.res.id, pasted[0].ResourceModel.res.id);
            Assert.Equal("{\\rtf1 床前明月光}", File.ReadAllText(pasted[0].ResourceFileName));
            Assert.Same(page, pasted[0].PageModel);

            // An upper-case MP4 extension still maps to the video control type.
            Assert.Equal("video", teachBus.ExtName2ITeachControlType("clip.MP4").TeachControlMetaValue.TypeID);
        }

        [Fact]
        public void Objects_and_pages_are_deleted_through_the_dao_actions()
        {
            PageModel page;
            var project = NewProject(out page);
            var factory = new TeachActionFactory { DbData = new DbDatasSerializer() };
            Save(project, factory);
            var resIds = page.Objects.Select(o => o.ResourceModel.res.id).ToList();
            var files = page.Objects.Select(o => o.ResourceFileName).ToList();
            var daos = MyApp.Facade.DaoLayer();

            // RemoveAllObjects empties the page and removes its objects' resource rows, object
            // rows and resource files.
            new PageAction().RemoveAllObjects(page);

            Assert.Empty(page.Objects);
            Assert.Empty(daos.CreateResourceDao().GetResourcesByCriteria(r => resIds.Contains(r.id)));
            Assert.Empty(daos.CreateTeachObjectDao().GetObjectsByCriteria(o => resIds.Contains(o.res_id)));
            Assert.All(files, f => Assert.False(File.Exists(f)));

            var node = project.FlowImpl.NodeList[0];
            // DeletByNode removes the node's pages together with their fills.
            factory.GetPageDao.DeletByNode(node.Teach_flow_node);
            Assert.Empty(daos.CreateTeachPageDao().GetPagesByCriteria(p => p.flow_node_id == node.NodeId));
            Assert.Empty(daos.CreateFillDao().GetFillsByCriteria(f => f.id == page.FillModel.Fill.id));
        }

        [Fact]
        public void Exported_project_imports_back_with_new_ids_and_its_resource_files()
        {
            PageModel page;
            var project = NewProject(out page);
            Save(project, new TeachActionFactory { DbData = new DbDatasSerializer() });
            var service = CommityService.Instance;
            string package = Path.Combine(Part2Env.Root, "export", project.commidity.platform_id + ".ucl");
            string oldNodeId = project.FlowImpl.NodeList[0].NodeId;

            // The project is not deleted before import. The import replaces it under the same
            // commidity id.
            service.ExportData(project, package, null);
            var imported = service.ImportFromFile(package, null);

            Assert.IsType<ProjectModel>(imported);
            Assert.Equal(project.commidity.id, imported.commidity.id);
            var listed = Assert.IsType<ProjectModel>(service.FindCommityByid(project.commidity.id));
            Assert.Contains(listed, service.ProjectModelList);
            // The import re-keys the nodes, pages, fills and resources and moves the resource files in.
            var daos = MyApp.Facade.DaoLayer();
            // The older copy is deleted first: only the imported node is left.
            var node = Assert.Single(daos.CreateTeachFlownodeDao().GetFlownodesByCriteria(n => n.project_id == project.commidity.id));
            Assert.NotEqual(oldNodeId, node.id);
            var resources = daos.CreateResourceDao().GetResourcesByCriteria(r => r.chapter_id == node.id).ToList();
            Assert.Equal(2, resources.Count);
            // Each resource row, made into a ucl resource model, points to a file that exists, and
            // one of those files holds the text object's RTF.
            Assert.All(resources, r => Assert.True(File.Exists(ResourceModelFactory.CreateResourceModel(r, "ucl").GetFullFileName())));
            Assert.Contains(resources, r => File.ReadAllText(ResourceModelFactory.CreateResourceModel(r, "ucl").GetFullFileName()) == "{\\rtf1 床前明月光}");

            Assert.True(service.DeletCommity(listed));
            Assert.Null(service.FindCommityByid(project.commidity.id));
            // No teach_* row of the project is left, of the imported copy nor of the older one.
            var nodeIds = new[] { oldNodeId, node.id };
            // Resource ids from both copies are gathered, so the object check also covers rows
            // left by the older project.
            var resIds = resources.Select(r => r.id).Concat(page.Objects.Select(o => o.ResourceModel.res.id)).ToList();
            teach_project left;
            Assert.False(daos.CreateTeachProjectDao().TryGetProject(p => p.id == project.commidity.id, out left));
            Assert.Empty(daos.CreateTeachFlownodeDao().GetFlownodesByCriteria(n => n.project_id == project.commidity.id));
            Assert.Empty(daos.CreateTeachPageDao().GetPagesByCriteria(p => nodeIds.Contains(p.flow_node_id)));
            Assert.Empty(daos.CreateTeachObjectDao().GetObjectsByCriteria(o => resIds.Contains(o.res_id)));
        }
    }
}
