/*
 * Builds one TEntity per Parse call. Parse runs rootAction at the reader's current position. Then,
 * for every node read, it runs the inherited actions and each staged action. A staged action fires
 * only on element nodes whose name equals its staged name. At the end, completed receives the
 * filled entity. Stage returns this, so calls can be chained.
 */
using System; using System.Collections.Generic; using System.Xml;
namespace CalvaVo.FieldSoftware.Xml { public class XmlReaderStagedEntityParser<TEntity> : XmlReaderStagedParser where TEntity : class, new() { private Action<TEntity> completed; private Action<TEntity, XmlReader> rootAction; private List<Action<TEntity, XmlReader>> stagedEntityActions;
public XmlReaderStagedEntityParser(Action<TEntity> completed, Action<TEntity, XmlReader> rootAction)
{
    this.completed = completed;
    this.rootAction = rootAction;
    stagedEntityActions = new List<Action<TEntity, XmlReader>>();
}

public XmlReaderStagedEntityParser<TEntity> Stage(string nodeName, Action<TEntity, XmlReader> action)
{ 
    stagedEntityActions.Add((entity, reader) =>
    { 
        if(reader.NodeType == XmlNodeType.Element && string.Equals(nodeName, reader.Name))
        { action(entity, reader); } 
    });
    return this;
}

public override void Parse(XmlReader reader)
{
    var entity = new TEntity();

    if(rootAction != null)
    { rootAction(entity, reader); }
    while(reader.Read())
    {
        // For each node, the inherited actions run before the staged entity actions.
        actions.ForEach(item => item(reader));
        stagedEntityActions.ForEach(item => item(entity, reader));
    }

    if(completed != null)
    { completed(entity); }
} } }
