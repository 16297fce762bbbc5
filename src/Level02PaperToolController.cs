// 纸质需求controller类
public class Level02PaperToolController : BaseToolController
{
	
}
