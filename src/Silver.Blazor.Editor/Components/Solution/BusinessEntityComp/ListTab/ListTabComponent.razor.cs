/*
 * Shows the business entity lists that belong to the cascaded BusinessEntity and lets the user
 * add, remove, expand and select them. OnParametersSet loads the lists from the list service once,
 * filters them by entity name into RelatedList, rebuilds each list's properties from the entity's
 * base entities, and reads the list name and tab from the Uri. BuildRenderTree draws a table of
 * lists, with their properties grouped by base entity, next to a detail area that shows tabs for a
 * selected list, an editor for a selected property, or a placeholder. The selected list and the
 * selected property are shared state; selecting one clears the other. Selection and tab changes
 * are pushed out as URI updates. Handlers subscribed in OnInitialized are removed in Dispose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Silver.Blazor.Editor.Data;
using Silver.Blazor.ExtendedServices;
using Silver.Constants;
using Silver.Extensions;
using Silver.Models.EditModel.BusinessEnitytList;
using Silver.Services.EditorServices;
using System.ComponentModel;
using System.Xml.Linq;


namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.ListTab
{
    public class ListTabComponent : SilverSolutionComponentBase, IDisposable
    {
        /// <summary>
        /// Settings passed to Clone when a base entity property is copied into a new list property.
        /// </summary>
        [Inject] private JsonSerializerSettings jsonSettings { get; set; }

        [Inject] private Silver.Services.EditorServices.IEditorService editorService { get; set; }
        [Inject] private IAppUriUpdate uriUpdate { get; set; }
        [Inject] IEditorAppState appState { get; set; }
        [Inject] ISilverJsHandler jsHandler { get; set; }
        [Inject] IBusinessEntityListEditService belService { get; set; }
        /// <summary>
        /// Supplied by an ancestor; while it is null nothing renders and OnParametersSet does no
        /// work.
        /// </summary>
        [CascadingParameter(Name = "BusinessEntity")]
        public Silver.Models.EditModel.BusinessEntity.BusinessEntityEditModel BusinessEntity { get; set; }
        /// <summary>
        /// The selected list. RenderDetail checks it first, so while it is set the tabs show even
        /// if a property is also set; the select handlers keep the two exclusive.
        /// </summary>
        public BusinessEntityListEditModel BusinessEntityListEditModel { get; set; }
        public BusinessEntityListProperty BusinessEntityListProperty { get; set; }
        /// <summary>
        /// A deferred Where query over BusinessEntityLists, not a copy. Each enumeration filters
        /// the list as it is then, so items added to that same list later still show up.
        /// </summary>
        public IEnumerable<BusinessEntityListEditModel> RelatedList;
        /// <summary>
        /// Filled from the list service only while null, so later parameter sets reuse it;
        /// AddBeList and RemoveBeList reload it.
        /// </summary>
        public List<BusinessEntityListEditModel> BusinessEntityLists { get; set; }
        [Parameter]
        public string Uri { get; set; }

        /// <summary>
        /// Sequence numbers are fixed per call site so the render tree diff can match frames across
        /// renders; the helper methods keep their own distinct ranges.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Nothing is drawn until the cascading entity arrives.
            if (BusinessEntity == null)
                return;

            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "p-2");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "p-2");
            __builder.OpenElement(4, "button");
            __builder.AddAttribute(5, "type", "button");
            __builder.AddAttribute(6, "class", "btn btn-primary btn-sm");
            // Adds a new list; the row table is redrawn when the BSEListUpdated event fires.
            __builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddBeList));
            __builder.AddMarkupContent(8, "\n                Add <i class=\"fa fa-plus\"></i>");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(9, "\n\n        ");

            __builder.OpenElement(10, "div");
            __builder.AddAttribute(11, "class", "d-flex m-0");
            // The table comes first and the detail second, inside the same flex row, which puts
            // them side by side.
            RenderListTable(__builder);
            RenderDetail(__builder);
            __builder.CloseElement();
            __builder.CloseElement();
        }

        private void RenderListTable(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(12, "div");
            __builder.AddAttribute(13, "class", "col-2 p-0 overflow-auto");
            __builder.AddAttribute(14, "style", "min-width: 100px; max-width:350px;");
            __builder.OpenElement(15, "table");
            __builder.AddAttribute(16, "class", "table table-sm table-hover table-valign-center custom-hoverable-table");
            __builder.AddMarkupContent(17, "<thead><tr><th width=\"20px\"></th>\n                            <th>BEList Name</th>\n                            <th>Actions</th></tr></thead>\n                    ");
            __builder.OpenElement(18, "tbody");

            // Each list row is followed by its property rows when expanded; rows for collapsed
            // lists are not emitted at all.
            foreach (var beList in RelatedList)
            {
                RenderListRow(__builder, beList);

                // Properties is filled for every list in RelatedList by LoadBListProperties, so it
                // is not null here.
                if (beList.Expanded && beList.Properties.Count > 0)
                {
                    // GroupBy yields groups in order of first key, and LoadBListProperties adds
                    // properties base entity by base entity, so groups follow the entity's base
                    // entity order.
                    var groups = beList.Properties.GroupBy(x => x.BaseEntity);
                    foreach (var group in groups)
                    {
                        // A group heading is only drawn when the properties come from more than
                        // one base entity; with a single base entity the rows are listed with no
                        // heading.
                        if (groups.Count() > 1)
                        {
                            __builder.OpenElement(45, "tr");
                            __builder.OpenElement(46, "td");
                            __builder.AddAttribute(47, "colspan", "3");
                            __builder.OpenElement(48, "span");
                            __builder.AddAttribute(49, "class", "bg-gray-light card px-2 py-2 ");
                            __builder.AddAttribute(50, "style", "font-weight:700");
                            __builder.AddAttribute(51, "b-z90w8h8fhj");
                            __builder.AddContent(52, group.Key);
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.CloseElement();
                        }
                        foreach (var blistProperty in group)
                        {
                            RenderPropertyRow(__builder, blistProperty);
                        }
                    }
                }
            }

            // Shows a placeholder row when no list belongs to this entity.
            if (RelatedList.Count() == 0)
            {
                __builder.AddMarkupContent(64, "<tr><td colspan=\"2\">No BEList</td>\n                                <td colspan=\"1\"></td></tr>");
            }
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }

        private void RenderListRow(RenderTreeBuilder __builder, BusinessEntityListEditModel beList)
        {
            // Lists whose Level is "System" get a trash button with no click handler.
            bool isSystemList = beList.Level == "System";

            __builder.OpenElement(19, "tr");
            // Clicking anywhere on the row selects the list.
            __builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectBeList(beList)));
            // Matched by reference, so only the exact selected instance is marked active.
            __builder.AddAttribute(21, "class", BusinessEntityListEditModel == beList ? "active" : "");

            __builder.OpenElement(22, "td");
            // Stops the click from reaching the row, so toggling expansion does not also select
            // the list.
            __builder.AddEventStopPropagationAttribute(23, "onclick", true);
            // Flips the flag on the model itself; the re-render after the event callback shows or
            // hides the property rows.
            __builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { beList.Expanded = !beList.Expanded; }));
            if (beList.Expanded)
                __builder.AddMarkupContent(25, "<i class=\"fas fa-angle-down\"></i>");
            else
                __builder.AddMarkupContent(26, "<i class=\"fas fa-angle-right\"></i>");
            __builder.CloseElement();
            __builder.AddMarkupContent(27, "\n                                ");

            __builder.OpenElement(28, "td");
            __builder.OpenElement(29, "div");
            __builder.AddAttribute(30, "style", " white-space: nowrap;\n                                                        text-overflow: ellipsis;\n                                                        overflow: hidden;\n                                                        width: 115px !important;");
            __builder.AddContent(31, beList.Name);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(32, "\n                                ");

            __builder.OpenElement(33, "td");
            if (isSystemList)
            {
                __builder.OpenElement(34, "button");
                __builder.AddAttribute(35, "class", "btn btn-sm disabled-button");
                __builder.AddAttribute(36, "title", beList.Name + " is not removeable because it is ...");
                // Stops propagation even with no handler, so clicking the disabled button does not
                // select the row either.
                __builder.AddEventStopPropagationAttribute(37, "onclick", true);
                __builder.AddMarkupContent(38, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                __builder.CloseElement();
            }
            else
            {
                __builder.OpenElement(39, "button");
                __builder.AddAttribute(40, "class", "btn btn-sm text-danger");
                // Prevents the row's select handler from running when removing.
                __builder.AddEventStopPropagationAttribute(41, "onclick", true);
                __builder.AddAttribute(42, "title", "remove from list");
                __builder.AddAttribute(43, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveBeList(beList)));
                __builder.AddMarkupContent(44, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.CloseElement();
        }

        private void RenderPropertyRow(RenderTreeBuilder __builder, BusinessEntityListProperty blistProperty)
        {
            __builder.OpenElement(53, "tr");
            // Selecting a property clears the selected list, which switches the detail area to the
            // property editor.
            __builder.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectBeListProperty(blistProperty)));
            __builder.AddAttribute(55, "class", BusinessEntityListProperty == blistProperty ? "active" : "");
            __builder.OpenElement(56, "td");
            // The clone icon marks properties flagged as overridden for this list.
            if (blistProperty.Override)
            {
                __builder.AddMarkupContent(57, "<i class=\"fas fa-clone\"></i>");
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(58, "\n                                            ");
            __builder.OpenElement(59, "td");
            __builder.AddAttribute(60, "colspan", "2");
            __builder.OpenElement(61, "div");
            __builder.AddAttribute(62, "style", " white-space: nowrap;\ntext-overflow: ellipsis;\noverflow: hidden;\nwidth: 115px !important;");
            // Shows the base entity property name rather than any list-specific name.
            __builder.AddContent(63, blistProperty.Property.BaseEntityPropertyName);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }

        /// <summary>
        /// Picks one of three views by checking the selected list, then the selected property, then
        /// neither.
        /// </summary>
        private void RenderDetail(RenderTreeBuilder __builder)
        {
            if (BusinessEntityListEditModel != null)
            {
                __builder.OpenElement(65, "div");
                __builder.AddAttribute(66, "class", "col");
                __builder.OpenComponent<Syncfusion.Blazor.Navigations.SfTab>(67);
                // Two-way binding by hand: the tab index comes from bsListSelectedTab and changes
                // from the tab are written back to it.
                __builder.AddComponentParameter(68, "SelectedItem", bsListSelectedTab);
                __builder.AddComponentParameter(69, "SelectedItemChanged", EventCallback.Factory.Create<int>(this, value => { bsListSelectedTab = value; }));
                __builder.AddAttribute(70, "ChildContent", (RenderFragment)RenderTabContent);
                // Keeps a reference to the tab component so OnSelect can look up the selected
                // item's ID.
                __builder.AddComponentReferenceCapture(124, tab => bsListTab = (Syncfusion.Blazor.Navigations.SfTab)tab);
                __builder.CloseComponent();
                __builder.CloseElement();
            }
            else if (BusinessEntityListProperty != null)
            {
                // The property editor receives the same property instance that is shown in the
                // table, so its edits act on that object.
                __builder.OpenComponent<ListTabPropertyEditComponent>(125);
                __builder.AddComponentParameter(126, "ListProperty", BusinessEntityListProperty);
                __builder.CloseComponent();
            }
            else
            {
                __builder.AddMarkupContent(127, "<div class=\"jumbotron jumbotron-fluid w-100\"><div class=\"container\"><h1 class=\"display-4\">No Business Entity List!</h1>\n                        <p class=\"lead\">Please select or add a new BusinessEntityEditList.</p></div></div>");
            }
        }

        private void RenderTabContent(RenderTreeBuilder tabBuilder)
        {
            tabBuilder.OpenComponent<Syncfusion.Blazor.Navigations.TabAnimationSettings>(71);
            // Both tab transition animations are set to no effect with a 50 ms duration.
            tabBuilder.AddAttribute(72, "ChildContent", (RenderFragment)(animationBuilder =>
            {
                animationBuilder.OpenComponent<Syncfusion.Blazor.Navigations.TabAnimationPrevious>(73);
                animationBuilder.AddComponentParameter(74, "Effect", Syncfusion.Blazor.AnimationEffect.None);
                animationBuilder.AddComponentParameter(75, "Duration", 50);
                animationBuilder.CloseComponent();
                animationBuilder.AddMarkupContent(76, "\n                            ");
                animationBuilder.OpenComponent<Syncfusion.Blazor.Navigations.TabAnimationNext>(77);
                animationBuilder.AddComponentParameter(78, "Effect", Syncfusion.Blazor.AnimationEffect.None);
                animationBuilder.AddComponentParameter(79, "Duration", 50);
                animationBuilder.CloseComponent();
            }));
            tabBuilder.CloseComponent();
            tabBuilder.AddMarkupContent(80, "\n                        ");

            tabBuilder.OpenComponent<Syncfusion.Blazor.Navigations.TabEvents>(81);
            // Selected pushes a URI update; Selecting cancels swipe-driven changes.
            tabBuilder.AddComponentParameter(82, "Selected", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.SelectEventArgs>(this, OnSelect));
            tabBuilder.AddComponentParameter(83, "Selecting", EventCallback.Factory.Create<Syncfusion.Blazor.Navigations.SelectingEventArgs>(this, DisableSwiping));
            tabBuilder.CloseComponent();
            tabBuilder.AddMarkupContent(84, "\n                        ");

            tabBuilder.OpenComponent<Syncfusion.Blazor.Navigations.TabItems>(85);
            tabBuilder.AddAttribute(86, "ChildContent", (RenderFragment)RenderTabItems);
            tabBuilder.CloseComponent();
        }

        private void RenderTabItems(RenderTreeBuilder itemsBuilder)
        {
            itemsBuilder.OpenComponent<Syncfusion.Blazor.Navigations.TabItem>(87);
            // These IDs become the last URI segment in OnSelect, and OnParametersSet maps them
            // back to indexes after lower-casing, so IDs, indexes and that switch must stay in
            // step.
            itemsBuilder.AddComponentParameter(88, "ID", "Attribute");
            itemsBuilder.AddComponentParameter(89, "TabIndex", 0);
            itemsBuilder.AddAttribute(90, "ChildContent", TabHeader(91, 92, "Attributes"));
            itemsBuilder.AddAttribute(93, "ContentTemplate", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.OpenComponent<ListTabAttributeComponent>(94);
                contentBuilder.AddComponentParameter(95, "BusinessEntityListEditModel", BusinessEntityListEditModel);
                contentBuilder.AddComponentParameter(96, "Uri", Uri);
                contentBuilder.CloseComponent();
            }));
            itemsBuilder.CloseComponent();
            itemsBuilder.AddMarkupContent(97, "\n\n                            ");

            itemsBuilder.OpenComponent<Syncfusion.Blazor.Navigations.TabItem>(98);
            itemsBuilder.AddComponentParameter(99, "ID", "QueryExtensions");
            itemsBuilder.AddComponentParameter(100, "TabIndex", 1);
            itemsBuilder.AddAttribute(101, "ChildContent", TabHeader(102, 103, "Query Extensions"));
            itemsBuilder.AddAttribute(104, "ContentTemplate", (RenderFragment)(contentBuilder =>
            {
                // Reads through Domain and OleDB on the selected list, so both must be set for
                // this tab to render.
                var queryExtensions = BusinessEntityListEditModel.Domain.OleDB.QueryExtensions;
                contentBuilder.OpenComponent<Silver.Blazor.Editor.Components.General.QueryWhereComponent>(105);
                contentBuilder.AddComponentParameter(106, "Uri", Uri);
                contentBuilder.AddComponentParameter(107, "Where", queryExtensions.Where);
                // After a where or order-by change the component re-renders so the tabs reflect
                // the edited model.
                contentBuilder.AddComponentParameter(108, "OnChange", EventCallback.Factory.Create<Silver.Models.EditModel.Where>(this, StateHasChanged));
                contentBuilder.CloseComponent();
                contentBuilder.AddMarkupContent(109, "\n                                    ");
                contentBuilder.OpenComponent<Silver.Blazor.Editor.Components.General.QueryOrderByComponent>(110);
                contentBuilder.AddComponentParameter(111, "Uri", Uri);
                contentBuilder.AddComponentParameter(112, "OrderBy", queryExtensions.OrderBy);
                contentBuilder.AddComponentParameter(113, "OnChange", EventCallback.Factory.Create<Silver.Models.EditModel.OrderBy>(this, StateHasChanged));
                contentBuilder.CloseComponent();
            }));
            itemsBuilder.CloseComponent();
            itemsBuilder.AddMarkupContent(114, "\n\n                            ");

            itemsBuilder.OpenComponent<Syncfusion.Blazor.Navigations.TabItem>(115);
            itemsBuilder.AddComponentParameter(116, "ID", "OptimizedQueries");
            itemsBuilder.AddComponentParameter(117, "TabIndex", 2);
            itemsBuilder.AddAttribute(118, "ChildContent", TabHeader(119, 120, "Optimized Queries"));
            itemsBuilder.AddAttribute(121, "ContentTemplate", (RenderFragment)(contentBuilder =>
            {
                contentBuilder.OpenComponent<ListTabOptimizedQueriesComponent>(122);
                contentBuilder.AddComponentParameter(123, "Uri", Uri);
                contentBuilder.CloseComponent();
            }));
            itemsBuilder.CloseComponent();
        }

        /// <summary>
        /// Takes sequence numbers from the caller so each tab's header keeps its own numbers within
        /// the shared builder.
        /// </summary>
        private static RenderFragment TabHeader(int componentSequence, int textSequence, string text)
        {
            return headerBuilder =>
            {
                headerBuilder.OpenComponent<Syncfusion.Blazor.Navigations.TabHeader>(componentSequence);
                headerBuilder.AddComponentParameter(textSequence, "Text", text);
                headerBuilder.CloseComponent();
            };
        }

        /// <summary>
        /// Re-renders whenever any list is updated, and tracks URI changes for the list area; both
        /// are undone in Dispose.
        /// </summary>
        protected override void OnInitialized()
        {
            appState.BSEListUpdated += StateHasChanged;
            uriUpdate.BSEListUriUpdate += OnListUriUpdate;
        }


        protected override void OnParametersSet()
        {
            if (BusinessEntity != null)
            {
                if (BusinessEntityLists == null)
                {

                    // belService is asked for the solution's lists only while none are held.
                    BusinessEntityLists = belService.GetList(Solution);
                }
                // Rebuilt on every parameter set so a changed BusinessEntity gets its own lists.
                RelatedList = BusinessEntityLists.Where(x => x.BusinessEntityName == BusinessEntity.Name);
                if (RelatedList.Count() > 0 && RelatedList != null)
                {
                    // Defaults the selection to the first related list; with no related lists an
                    // empty model is selected, so the tab view shows instead of the placeholder.
                    BusinessEntityListEditModel = RelatedList.First();

                }
                else
                {
                    BusinessEntityListEditModel = new BusinessEntityListEditModel();
                }
                // Each related list's properties are rebuilt against the current base entities
                // before rendering.
                foreach (BusinessEntityListEditModel beList in RelatedList)
                {
                    LoadBListProperties(beList);
                }

                // The check for "List" is a case-sensitive substring match anywhere in Uri.
                if (!string.IsNullOrEmpty(Uri) && Uri.Contains("List"))
                {
                    // Segment 6 holds the list name and segment 7 the tab. For
                    // "/a/b/c/d/e/Orders_list/QueryExtensions" the split gives eight parts, where
                    // index 0 is the empty text before the leading slash, so the list is
                    // "Orders_list" and tab index becomes 1.
                    int segmentCount = string.IsNullOrEmpty(Uri) ? 0 : Uri.Split("/").Count();
                    if (segmentCount > 6)
                    {
                        var listName = Uri.Split("/")[6];
                        // If no related list has that name the selection becomes null, and the
                        // detail area then shows the property editor or the placeholder.
                        BusinessEntityListEditModel = RelatedList.FirstOrDefault(x => x.Name == listName);

                        if (Uri.Split("/").Count() > 7 && Uri.Split("/")[7] != null)
                        {
                            var selectedView = Uri.Split("/")[7].ToLower();
                            // The view segment is lower-cased before matching, so "Attribute" and
                            // "attribute" both select tab 0. An unknown segment leaves the
                            // current tab index unchanged.
                            switch (selectedView)
                            {
                                case "attribute":
                                    bsListSelectedTab = 0;
                                    break;
                                case "queryextensions":
                                    bsListSelectedTab = 1;
                                    break;
                                case "optimizedqueries":
                                    bsListSelectedTab = 2;
                                    break;
                                default:
                                    break;
                            }
                        }
                        StateHasChanged();

                    }
                }
                StateHasChanged();
            }

        }

        /// <summary>
        /// Rebuilds a list's Properties so that it holds exactly one entry per property of every
        /// base entity, in base entity order. An existing entry is reused when both its base entity
        /// name and property name match, keeping its override state; a missing one is created as a
        /// non-override copy. Entries that no longer match a base entity property are left out.
        /// </summary>
        private void LoadBListProperties(BusinessEntityListEditModel belist)
        {
            if (belist.Properties == null)
                belist.Properties = new System.Collections.ObjectModel.ObservableCollection<BusinessEntityListProperty>();

            var allProperties = new List<BusinessEntityListProperty>();
            foreach (var baseEntity in BusinessEntity.BaseEntity)
            {
                foreach (var property in baseEntity.Property)
                {
                    var beListProperty = belist.Properties.FirstOrDefault(x => x.BaseEntity == baseEntity.Name && x.Property.BaseEntityPropertyName == property.BaseEntityPropertyName);
                    if (beListProperty == null)
                    {
                        beListProperty = new BusinessEntityListProperty
                        {
                            Override = false

                        };
                        // The base property is cloned before it is applied, so later edits to the
                        // list property do not share that base property object.
                        beListProperty.ApplyProperty(property.Clone(jsonSettings));
                        beListProperty.BaseEntity = baseEntity.Name;
                    }
                    allProperties.Add(beListProperty);
                }
            }

            // A new collection replaces the old one, so anything still holding the old collection
            // will not see the rebuilt entries.
            belist.Properties = new System.Collections.ObjectModel.ObservableCollection<BusinessEntityListProperty>();
            foreach (var prop in allProperties)
            {
                // Each property is attached to the entity's change tracker, including reused ones,
                // because they are placed in the new collection.
                prop.AttachTracker(BusinessEntity.ChangeTracker, false);
                belist.Properties.Add(prop);
            }


        }

        /// <summary>
        /// Keeps everything before "BusinessEntities" in the current address and appends the new
        /// path. If Uri does not contain that word, parts[0] is the whole address and the path is
        /// appended after it.
        /// </summary>
        void OnListUriUpdate(UriInfo uri)
        {
            // Only the Uri field changes here; the list selection is not re-read until parameters
            // are set again.
            var uriPath = uri.UriPath;
            var parts = Uri.Split("BusinessEntities");
            Uri = parts[0] + uriPath;
        }

        /// <summary>
        /// Turns a tab selection into a URI update of the form List, list name, tab ID.
        /// </summary>
        void OnSelect(Syncfusion.Blazor.Navigations.SelectEventArgs args)
        {
            var item = bsListTab.GetTabItemByIndex(args.SelectedIndex)?.ID;

            // With no item ID the URI stops at the list name.
            if (string.IsNullOrEmpty(item))
            {
                UriInfo uri = new UriInfo(false, false, UriInfo.UriEntityType.BusinessEntityList,
                BusinessEntity.Name,
                new List<string> { "List", BusinessEntityListEditModel.Name ?? "" });
                uriUpdate.InvokeBSEUriUpdate(uri);
            }
            else
            {
                uriUpdate.InvokeBSEUriUpdate(new UriInfo(false, false, UriInfo.UriEntityType.BusinessEntityList,
                  BusinessEntity.Name,
                  new List<string> { "List", BusinessEntityListEditModel.Name ?? "", item ?? "" }));
                // Only a tab with an ID signals the list accordion with false.
                appState.InvokeListAccordionSelected(false);
            }

        }
        /// <summary>
        /// Removes a list after a browser confirmation. It deletes the list through the service,
        /// marks the solution pending, then reloads the lists and rebuilds RelatedList so the table
        /// matches the service. Raising BSEListUpdated also re-renders this component through its
        /// own handler. The current selection is not changed here.
        /// </summary>
        private async Task RemoveBeList(BusinessEntityListEditModel bel)
        {
            var confirm = await jsHandler.Confirm("This change is irreversible, do you want to continue?");
            if (confirm)
            {
                BusinessEntityLists.Remove(bel);
                belService.Delete(Solution, bel.Name);
                appState.AddPendingSolution(Solution);
                BusinessEntityLists = belService.GetList(Solution);
                RelatedList = BusinessEntityLists.Where(x => x.BusinessEntityName == BusinessEntity.Name);
                appState.InvokeBSEListUpdated();

            }
        }
        /// <summary>
        /// Creates a list named after the entity plus "_list", made unique among related lists, and
        /// stores it through the editor service. The new list is not selected. Its properties are
        /// loaded from the entity's base entities before ApplyChange receives it.
        /// </summary>
        private void AddBeList()
        {
            BusinessEntityListEditModel beList = new BusinessEntityListEditModel()
            {
                BusinessEntityName = BusinessEntity.Name,
                Version = BusinessEntity.Version,
                Name = BusinessEntity.Name + "_list"
            };
            // Runs before the reload, so uniqueness is checked against the lists held at that
            // moment.
            beList.Name = CheckNewItemName(beList);
            BusinessEntityLists = belService.GetList(Solution);
            // Reassigned before Add; because the query is deferred, it still includes beList when
            // enumerated afterwards.
            RelatedList = BusinessEntityLists.Where(x => x.BusinessEntityName == BusinessEntity.Name);
            BusinessEntityLists.Add(beList);
            LoadBListProperties(beList);
            editorService.ApplyChange(Solution, beList);
            appState.AddPendingSolution(Solution);
            appState.InvokeBSEListUpdated();
        }
        /// <summary>
        /// Appends the lowest free number when the name is taken, trying at most as many numbers as
        /// there are related lists. Example: with "Order_list" and "Order_list1" present, marker 1
        /// is taken, marker 2 is free, so "Order_list2" is returned. An unused name is returned
        /// unchanged.
        /// </summary>
        private string CheckNewItemName(BusinessEntityListEditModel beList)
        {
            var name = beList.Name;
            var marker = 0;
            if (RelatedList.Any(x => x.Name == name))
            {
                var triesLeft = RelatedList.Count();
                while (triesLeft > 0)
                {
                    marker++;
                    if (!RelatedList.Any(x => x.Name == name + marker.ToString()))
                        break;
                    triesLeft--;
                }
                name = beList.Name + marker.ToString();
            }
            return name;
        }
        /// <summary>
        /// Selecting a list always opens its Attributes tab and publishes that tab in the URI.
        /// </summary>
        private void SelectBeList(BusinessEntityListEditModel beList)
        {
            BusinessEntityListProperty = null;
            BusinessEntityListEditModel = beList;
            UriInfo uri = new UriInfo(false, false, UriInfo.UriEntityType.BusinessEntityList,
                BusinessEntity.Name,
                new List<string> { "List", BusinessEntityListEditModel.Name, "Attribute" });
            bsListSelectedTab = 0;
            uriUpdate.InvokeBSEUriUpdate(uri);
        }

        /// <summary>
        /// No URI update is raised for a property selection.
        /// </summary>
        private void SelectBeListProperty(BusinessEntityListProperty prop)
        {
            BusinessEntityListProperty = prop;
            BusinessEntityListEditModel = null;
        }

        /// <summary>
        /// Clicks and programmatic changes still switch tabs; only swipe gestures are cancelled.
        /// </summary>
        public void DisableSwiping(Syncfusion.Blazor.Navigations.SelectingEventArgs args)
        {
            if (args.IsSwiped)
            {
                args.Cancel = true;
            }
        }

        /// <summary>
        /// Defaults to 0, the Attributes tab.
        /// </summary>
        int bsListSelectedTab;
        /// <summary>
        /// Assigned by the reference capture when the tab component renders; OnSelect uses it.
        /// </summary>
        Syncfusion.Blazor.Navigations.SfTab bsListTab;
        /// <summary>
        /// A base entity name, an expanded flag and the properties that belong to it.
        /// </summary>
        private sealed class BaseEntityGroup
        {
            public string BaseEntity { get; set; }
            public bool Expanded { get; set; }
            public List<BusinessEntityListProperty> Items { get; set; }
        }

        /// <summary>
        /// Removes the same handlers added in OnInitialized so the shared services stop calling
        /// into this component.
        /// </summary>
        void IDisposable.Dispose()
        {
            appState.BSEListUpdated -= StateHasChanged;
            uriUpdate.BSEListUriUpdate -= OnListUriUpdate;
        }
    }
}
