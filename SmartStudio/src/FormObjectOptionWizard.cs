/// <summary>
/// Builds a fixed, nested layout of option links and compiles it into an ActionResult. Draw makes a
/// root Portlet item and hangs six Div rows under it. Each row is filled with String links whose
/// Target attribute is DetailOption and whose Value is an ActionResult holding settings written as
/// key:=value; pairs. The parameters are used only in the final ElementCompiler.Compile call, and
/// nothing in the tree depends on them, so every call builds the same layout.
/// </summary>
internal static class FormObjectOptionWizard
{
  public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
  {
  // The root and everything added under it live inside this using block, so the whole tree stays
  // alive only until control leaves the block after Compile has returned.
  using (AdvObjectItem item = new AdvObjectItem("Page",ComponentType.Portlet))
  {
  // The root and every Div row each get a fresh AdvObjectItems collection before any child is
  // added, so no two rows share a child list.
  item.Items = new AdvObjectItems();
  // Every row is added under the same name Line1 and every link under the name Link, so rows and
  // links are told apart only by the order in which they are added.
  AdvObjectItem Line1=item.Items.Add("Line1",  ComponentType.Div );
  Line1.Items = new AdvObjectItems();
  
  // The six links in this row set ColCount to 1, 2, 4, 6, 8 and 10 in ascending order, and unlike
  // the links in every later row they get no Title.
  AdvObjectItem Link=Line1.Items.Add("Link",  ComponentType.String);
  // Target DetailOption is set identically on every link in the method, so every link carries the
  // same target whatever row it sits in.
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("ColCount:=1;");
  
  // Link is reused as a scratch variable: each Add returns the new child, which is configured and
  // left in the collection before the variable moves on to the next one.
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("ColCount:=2;");
  
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("ColCount:=4;");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("ColCount:=6;");
  
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("ColCount:=8;");
  
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("ColCount:=10;");
  
  
  // The chained assignment points Line1 at the new second row, so every following Add goes to this
  // row until the next row is created, and each later row repeats this pattern.
  AdvObjectItem Line2=Line1=item.Items.Add("Line1",  ComponentType.Div );
  Line1.Items = new AdvObjectItems();
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  // From here on, each link pairs its setting string in Value with a readable label in Title, and
  // Title text is kept exactly as written, leading and trailing spaces included.
  Link.Value=new ActionResult("Location:=Search;");
  Link.Title=new AdvObjectPart( "Search");
  
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("Location:=Filter;");
  Link.Title=new AdvObjectPart( "Filter ");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("Location:=Orderby;");
  Link.Title=new AdvObjectPart( " Orderby ");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("Hidden:=true;");
  Link.Title=new AdvObjectPart( " Hidden in Search ");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("Identity:=True;");
  Link.Title=new AdvObjectPart( "Identity ");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("EmptyOption:=true;");
  Link.Title=new AdvObjectPart( " Empty Row Select(Active) ");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  // EmptyTitle, EmptyValue and Attributes carry a key with nothing between := and the closing
  // semicolon.
  Link.Value=new ActionResult("EmptyTitle:=;");
  Link.Title=new AdvObjectPart( "Empty Title in Select(Active) ");	
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("EmptyValue:=;");
  Link.Title=new AdvObjectPart( "Empty Value in Select(Active) ");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("Attributes:=;");
  Link.Title=new AdvObjectPart( "Attributes ");

  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  // The two Condition links differ only in the operator, which sits between := and the semicolon,
  // so the value itself begins with a symbol.
  Link.Value=new ActionResult("Condition:=>=;");
  Link.Title=new AdvObjectPart( "Condition >=" );
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("Condition:=<=;");
  Link.Title=new AdvObjectPart( " Condition <=" );
  
  
  // The third row gathers footer, multi-choice, GPS source, camera, column and language settings.
  AdvObjectItem Line3=Line1=item.Items.Add("Line1",  ComponentType.Div );
  Line1.Items = new AdvObjectItems();
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("Footer:=Sum;");
  Link.Title=new AdvObjectPart( "Sum Footer(Report)" );
  
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("Multi:=true;");
  Link.Title=new AdvObjectPart( "MultiChoice ");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("Source:=Gps;");
  Link.Title=new AdvObjectPart( " Gps ");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("Camera:=true;");
  Link.Title=new AdvObjectPart( " Camera ");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  // Column:=2 and Language:=English are preset values written into the link, not read from any
  // parameter.
  Link.Value=new ActionResult("Column:=2;");
  Link.Title=new AdvObjectPart( " Column ");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("Language:=English;");
  Link.Title=new AdvObjectPart( " Language ");
  
  
  // The keys in the fourth row are lowercase and hyphenated, unlike the capitalised keys in the
  // rows above, and each is kept exactly as written.
  AdvObjectItem Line4=Line1=item.Items.Add("Line1",  ComponentType.Div );
  Line1.Items = new AdvObjectItems();
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("autocomplete:=off;");
  Link.Title=new AdvObjectPart( " AutoComplete ");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("multiple:=true;");
  Link.Title=new AdvObjectPart( " Multiple ");
  
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("accept:=image/png;");
  Link.Title=new AdvObjectPart( " Accept image/ png ");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("directory:=true;");
  Link.Title=new AdvObjectPart( "Directory ");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("focus-visible:=true;");
  Link.Title=new AdvObjectPart( "Focus - Visible ");
  
  
  // The fifth row starts with Type:=Ultra and then offers the ultra- settings for type, target,
  // size and field.
  AdvObjectItem Line5=Line1=item.Items.Add("Line1",  ComponentType.Div );
  Line1.Items = new AdvObjectItems();
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("Type:=Ultra;");
  Link.Title=new AdvObjectPart( " Ultra Button");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("ultra-type:=page;");
  Link.Title=new AdvObjectPart( " Page ");
  
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("ultra-type:=dialog;");
  Link.Title=new AdvObjectPart( " Dialog ");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  // This is the only link whose Value holds two settings: both pairs sit in one string, each
  // ending in its own semicolon.
  Link.Value=new ActionResult("ultra-type:=dialog;ultra-modal:=true;");
  Link.Title=new AdvObjectPart( "dialog - Modal ");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("ultra-type:=run;");
  Link.Title=new AdvObjectPart( "Run ");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("ultra-type:=quick;");
  Link.Title=new AdvObjectPart( "Quick ");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("ultra-type:=_blank;");
  Link.Title=new AdvObjectPart( "_blank ");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("ultra-type:=_self;");
  Link.Title=new AdvObjectPart( "_self ");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("ultra-target:=;");
  Link.Title=new AdvObjectPart( "Target ");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  // Width and height are both preset to 0.8 in their links.
  Link.Value=new ActionResult("ultra-width:=0.8;");
  Link.Title=new AdvObjectPart( "Width ");
  
   Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("ultra-height:=0.8;");
  Link.Title=new AdvObjectPart( "Height ");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("ultra-field:=;");
  Link.Title=new AdvObjectPart( "Ultra Field");
  
  
  // The sixth and last row holds ultra-change, ultra-blur, ultra-param, ultra-success and
  // ultra-error, all with nothing after :=.
  AdvObjectItem Line6=Line1=item.Items.Add("Line1",  ComponentType.Div );
  Line1.Items = new AdvObjectItems();
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("ultra-change:=;");
  Link.Title=new AdvObjectPart( "Ultra Change");
  
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("ultra-blur:=;");
  Link.Title=new AdvObjectPart( "Ultra Blur");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("ultra-param:=;");
  Link.Title=new AdvObjectPart( "Ultra Param");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("ultra-success:=;");
  Link.Title=new AdvObjectPart( "Ultra Success");
  
  Link=Line1.Items.Add("Link",  ComponentType.String);
  Link.AddAttribute(ItemAttribute.Target,"DetailOption");
  Link.Value=new ActionResult("ultra-error:=;");
  Link.Title=new AdvObjectPart( "Ultra Error");  

  	// Compile receives the finished tree. RunOption is passed both whole and as its DrawOption,
  	// and BaseDetail contributes only its GetList result. The ActionResult it produces is returned
  	// directly.
  	return ElementCompiler.Compile(User, RunOption, item, RunOption.DrawOption, BaseDetail.GetList());
      
    }
  }
}
