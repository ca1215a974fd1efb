/*
 * Saves and loads a project's teaching flow nodes through the factory's DbData, and deletes them
 * by project id through the DAO layer. Save stamps the node's project id and index onto its
 * database record before writing the record returned by GeneratePID. Load rebuilds each node from
 * its teach_flow_node row. It then takes the PID and extra properties from the matching
 * table_extension row, whose tableName is the row's type name and whose tableValue is the row's
 * id. Factory must be set before Save or Load is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaTo.Model.TeachModel;
using DorlaTo.Model.Database;
using WeifenLuo.WinFormsUI.Controls.ProgressBar;
using DorlaTo.Platform.Core.App;
using DorlaTo.ICore.Dao;
using System.Linq.Expressions;
using DorlaTo.Platform.Core.Service;

namespace DorlaTo.ModelService.TeachAction.DaoAction
{
    public class FlowNodeDao
    {
        private TeachActionFactory factory;

        public TeachActionFactory Factory
        {
            get { return factory; }
            set { factory = value; }
        }

        public void Save(NodeModel node, IProgress progress)
        {
            node.Teach_flow_node.project_id = node.ProjectModelValue.Teach_project.id;
            node.Teach_flow_node.node_index = node.Index;

            Factory.DbData.Addteach_flow_node(Factory.GeneratePID(node));
        }

        public NodeModel[] Load(ProjectModel projectModel)
        {
            IEnumerable<teach_flow_node> listNode = Factory.DbData.GetFlowNodeCallback(projectModel);

            // Count() enumerates the sequence once to size the array, and the foreach enumerates
            // it a second time.
            NodeModel[] result = new NodeModel[listNode.Count()];
            int index = 0;

            foreach (var item in listNode)
            {
                NodeModel nodeModel = new NodeModel();
                nodeModel.Teach_flow_node = item;
                nodeModel.ProjectModelValue = projectModel;
                table_extension te = Factory.DbData.FindTableExtension(t=>t.tableName==item.GetType().Name && t.tableValue== item.id);
                nodeModel.PID = te.id;
                result[index++] = nodeModel;
                // ext0 holds the node's extra properties in string form; they are applied after
                // the PID is set.
                Factory.DbData.ObjectPropertyFromString(nodeModel, te.ext0);
            }
            return result;
        }

        public void DeleByProject(string projectId)
        {
            ITeachFlownodeDao dao = MyApp.Facade.DaoLayer().CreateTeachFlownodeDao();
            IEnumerable<teach_flow_node> nodes = dao.GetFlownodesByCriteria(n => n.project_id == projectId);
            foreach (var item in nodes)
            {
                dao.DeleteFlownode(item);
            }
        }
    }
}
